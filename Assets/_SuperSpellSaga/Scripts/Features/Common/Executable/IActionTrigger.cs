/*
 * Source of action events, exposed through an ISignal of ActionEvent.
 */
using UnityUtilities.Communication.Signals.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Executable
{
    public interface IActionTrigger
    {
        ISignal<ActionEvent> OnActionEvent { get; }
    }
}
