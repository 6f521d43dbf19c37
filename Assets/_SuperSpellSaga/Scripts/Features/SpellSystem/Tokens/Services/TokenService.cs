/*
 * Answers queries about the TokenModel's token list: whether a token is still registered, and how
 * many tokens a player owns, either of any definition or of one definition.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Signals;
using GameUtilities.Communication.Services.impl;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Services
{
    /// <inheritdoc />
    public class TokenService : AModelService<TokenModel, ITokenModel>
    {
        public TokenService(TokenModel model) : base(model)
        {
        }

        public ObscuredBool IsTokenAlive(TokenEntryAttachment token)
        {
            // A linear search over the list, so a token that has been removed from the model
            // reports as not alive.
            return model.Tokens.Contains(token);
        }

        /// <summary>
        /// Counts the tokens that match both the owner and the definition, and returns 0 when none
        /// match or the list is empty.
        /// </summary>
        public int GetTokenCount(SuperSpellPlayer player, TokenDefinition token)
        {
            int count = 0;
            
            foreach (var playerToken in model.Tokens)
            {
                if (playerToken.Owner == player && playerToken.Definition == token)
                {
                    count++;
                }
            }

            return count;
        }
        
        /// <summary>
        /// Same scan as the other overload, but it counts every token the player owns regardless of
        /// definition.
        /// </summary>
        public int GetTokenCount(SuperSpellPlayer player)
        {
            int count = 0;
            
            foreach (var playerToken in model.Tokens)
            {
                if (playerToken.Owner == player)
                {
                    count++;
                }
            }

            return count;
        }
    }
}
