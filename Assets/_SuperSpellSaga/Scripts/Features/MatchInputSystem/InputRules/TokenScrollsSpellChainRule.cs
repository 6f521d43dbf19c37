/*
 * Unless tokens are allowed, keeps token attachments that are not consumable out of a chain.
 * TokensAllowed can be set, so the rule can be relaxed after it is built.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules
{
    public class TokenScrollsSpellChainRule : ISpellChainRule
    {
        public ObscuredBool TokensAllowed { get; set; }

        public TokenScrollsSpellChainRule(ObscuredBool tokensAllowed)
        {
            TokensAllowed = tokensAllowed;
        }

        public bool IsSpellChainValid(ISpellChain chain, bool isCompleted)
        {
            // When tokens are allowed, the entries are not looked at.
            if (TokensAllowed)
            {
                return true;
            }

            foreach (var entry in chain.Entries)
            {
                // The as cast gives null for any attachment that is not a TokenEntryAttachment, so
                // validation spots tokens by their runtime type while CanEntryBeAdded uses the
                // Type field.
                var tokenEntry = entry.Attachment as TokenEntryAttachment;
                if (tokenEntry != null && !tokenEntry.IsConsumable)
                {
                    return false;
                }
            }
            return true;
        }

        public bool CanEntryBeAdded(ISpellChain chain, IGridEntry entry)
        {
            if (TokensAllowed || entry.Attachment.Type != EAttachmentTypes.Token)
            {
                return true;
            }

            // This direct cast throws InvalidCastException if an attachment whose Type is Token is
            // not a TokenEntryAttachment.
            var tokenEntry = (TokenEntryAttachment) entry.Attachment;
            return tokenEntry.IsConsumable;
        }

        public override string ToString()
        {
            return "Consumeable Tokens";
        }
    }
}
