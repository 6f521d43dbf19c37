/*
 * Registry of callbacks per turn phase, accepting either plain Action delegates or ICommand
 * objects, each with its own matching unregister call that takes the same phase.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api
{
    public interface ITurnPhaseModel : IModel
    {
        void RegisterAction(ETurnPhases phase, Action action);

        void UnregisterAction(ETurnPhases phase, Action action);

        void RegisterCommand(ETurnPhases phase, ICommand command);

        void UnregisterCommand(ETurnPhases phase, ICommand command);
    }
}
