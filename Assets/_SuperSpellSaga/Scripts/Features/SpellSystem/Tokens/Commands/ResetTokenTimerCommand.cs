/*
 * Stateless command that forwards the given token attachment to its ResetTimer.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Commands
{
	public class ResetTokenTimerCommand : ICommand<TokenEntryAttachment>
    {
        public void Execute(TokenEntryAttachment token)
        {
            token.ResetTimer();
        }
    }
}
