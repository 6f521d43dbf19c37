/*
 * Wraps a delegate as an action step that runs it synchronously inside Execute and has nothing to
 * cancel.
 */
using System;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl
{
    public class ImmediateActionStep : IActionStep
    {
        private readonly Action action;

        public ImmediateActionStep(Action action)
        {
            this.action = action;
        }

        public IEnumerator Execute()
        {
            action();

            // No enumerator is produced; the action has already finished when Execute returns.
            return null;
        }

        public void CancelExecution()
        {
        }
    }
}
