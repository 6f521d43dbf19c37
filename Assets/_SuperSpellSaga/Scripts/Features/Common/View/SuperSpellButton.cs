/*
 * Turns clicks on a Unity UI Button into ActionEvent dispatches on an ISignal, so listeners can
 * use it as an IActionTrigger.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Executable;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.View {
    public class SuperSpellButton : MonoBehaviour, IActionTrigger {
        private readonly Signal<ActionEvent> onActionTriggerEvent = new Signal<ActionEvent>();

        public ISignal<ActionEvent> OnActionEvent {
            get { return onActionTriggerEvent; }
        }

        private void Start() {
            // The Button must be on the same GameObject when Start runs. Each click sends a new
            // ActionEvent marked ButtonClicked, and clicks before Start are not reported.
            gameObject.GetComponent<Button>().onClick.AddListener(() =>
                onActionTriggerEvent.Dispatch(new ActionEvent {ActionType = EActionEvent.ButtonClicked}));
        }
    }
}
