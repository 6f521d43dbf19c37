/*
 * Computes power from how many tokens the caster, the caster's opponents, or both hold. Counts
 * come from TokenService, either for each listed token definition or for all tokens when the list
 * is empty, and are summed over the enabled sides. If the total reaches minTokenCount, the
 * configured power is added to basePower; that power can be scaled by level and multiplier and
 * multiplied per token. Otherwise only basePower is returned.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellHelperVisualizers
{
    using System.Collections.Generic;
    using CodeStage.AntiCheat.ObscuredTypes;
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Services;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using UnityEngine;

    using GameUtilities.Communication.Registries.impl;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;

    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Token Count")]
    public class TokenCountValueProviderDefinition : SpellChainValueProviderDefinition
    {
        [SerializeField][Tooltip("Uses the total token count if the list is empty")]
        private List<TokenDefinition> tokens = null;
        
        /// <summary>
        /// Used only when scaleByLevel is on and ignored otherwise.
        /// </summary>
        [SerializeField] private int multiplier = 1;
        [SerializeField] private int basePower;
        [SerializeField] private int minTokenCount;
        [SerializeField] private int power;
        [SerializeField] private bool increasePowerPerToken;
        [SerializeField] private bool scaleByLevel;

        /// <summary>
        /// With both include flags off the count is always 0, so only a minTokenCount of 0 or less
        /// unlocks the power.
        /// </summary>
        [SerializeField] private bool includeCasterTokens;
        [SerializeField] private bool includeTargetTokens;

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            // Direct cast: a first entry without a SpellEntryAttachment throws
            // InvalidCastException.
            var spellEntryAttachment = (SpellEntryAttachment)spellChain.First.Attachment;
            return new LocalizedNumber(this.GetPower(spellChain.Owner, (int)spellEntryAttachment.Spell.Level), false);
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return new LocalizedNumber(this.GetPower(spellCast.Caster, (int)spellCast.SpellLevel), false);
        }

        private int GetPower(SuperSpellPlayer player, int spellLevel)
        {
            var tokenCount = this.GetTokenCount(player);
            if (tokenCount >= this.minTokenCount)
            {
                var power = this.power;
                if (this.scaleByLevel)
                {
                    // Example: scaled power 6, multiplier 2, and 3 tokens with
                    // increasePowerPerToken on give 6 * 2 * 3 = 36, plus basePower 5 for 41.
                    power = SpellDefinition.GetCalculatedPower(spellLevel, this.power) * this.multiplier;
                }
                if (this.increasePowerPerToken)
                {
                    power *= tokenCount;
                }
                return power + this.basePower;
            }
            // Below the threshold only the base value remains.
            return this.basePower;
        }

        private int GetTokenCount(SuperSpellPlayer caster)
        {
            int result = 0;

            if (this.includeCasterTokens)
            {
                result += this.GetTokenCountOfPlayer(caster);
            }

            if (this.includeTargetTokens)
            {
                // Every opponent's count is added, so two opponents holding 2 tokens each add 4.
                foreach (var player in GlobalContext.GetService<PlayerService>().GetOpponents(caster))
                {
                    result += this.GetTokenCountOfPlayer(player);
                }
            }
            return result;
        }

        private int GetTokenCountOfPlayer(SuperSpellPlayer player)
        {
            // An empty or null list counts every token the player holds; otherwise a token listed
            // twice is counted twice.
            if (this.tokens == null || this.tokens.Count == 0)
            {
                return GlobalContext.GetService<TokenService>().GetTokenCount(player);
            }
            else
            {
                var tokenService = GlobalContext.GetService<TokenService>();
                int tokenCount = 0;
                foreach (var token in this.tokens)
                {
                    tokenCount += tokenService.GetTokenCount(player, token);
                }
                return tokenCount;
            }
        }
    }
}
