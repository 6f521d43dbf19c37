/*
 * Registers a token entry by appending it to the Tokens collection of the TokenModel given at
 * construction.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Models;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class RegisterTokenCommand : ICommand<TokenEntryAttachment>
    {
        public RegisterTokenCommand(TokenModel model)
        {
            this.model = model;
        }

        public void Execute(TokenEntryAttachment entry)
        {
            // There is no duplicate or null check here, so what happens when the same entry is
            // registered twice depends on that collection.
            model.Tokens.Add(entry);
        }

        private readonly TokenModel model;
    }
}
