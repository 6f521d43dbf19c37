/*
 * Unregisters a token entry attachment by removing it from the Tokens collection of the TokenModel
 * given at construction.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Models;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class UnregisterTokenCommand : ICommand<TokenEntryAttachment>
    {
        private readonly TokenModel model;

        public UnregisterTokenCommand(TokenModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Unlike the modifier removal commands, this takes no player, and an absent token is
        /// handled by the Tokens collection itself.
        /// </summary>
        public void Execute(TokenEntryAttachment token)
        {
            model.Tokens.Remove(token);
        }
    }
}
