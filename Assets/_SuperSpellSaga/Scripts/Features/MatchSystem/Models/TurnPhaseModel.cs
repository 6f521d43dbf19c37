/*
 * Maps each turn phase, keyed by its int value, to a list of callbacks. A command registers its
 * Execute method as an Action. Delegates to the same method on the same target compare equal, so
 * unregistering the same command instance removes that entry.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using ClassExtensions.Extensions;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models
{
    /// <summary>
    /// Model that stores managed action per turn phase
    /// </summary>
    public class TurnPhaseModel : ITurnPhaseModel
    {
        public readonly Dictionary<int, List<Action>> actionLookUp;

        public TurnPhaseModel()
        {
            actionLookUp = new Dictionary<int, List<Action>>();
        }
        
        public IEnumerable<Action> GetActionsOfPhase(ETurnPhases phase)
        {
            if (actionLookUp.TryGetValue((int)phase, out var actions))
            {
                return actions;
            }

            // A phase with no registrations yields an empty sequence rather than null.
            return EnumerableUtility.Empty<Action>();
        }

        public void RegisterAction(ETurnPhases phase, Action action)
        {
            // Duplicates are kept, so registering twice adds two entries. List.Remove in
            // UnregisterAction then removes only the first.
            actionLookUp.GetOrAdd((int)phase).Add(action);
        }

        public void UnregisterAction(ETurnPhases phase, Action action)
        {
            if (actionLookUp.TryGetValue((int)phase, out var actions))
            {
                actions.Remove(action);
            }
        }


        public void RegisterCommand(ETurnPhases phase, ICommand command)
        {
            RegisterAction(phase, command.Execute);
        }

        public void UnregisterCommand(ETurnPhases phase, ICommand command)
        {
            UnregisterAction(phase, command.Execute);
        }

    }
}
