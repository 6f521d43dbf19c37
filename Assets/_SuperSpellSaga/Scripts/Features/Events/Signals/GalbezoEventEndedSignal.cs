/*
 * Typed signal with one GalbezoEvent payload and no members of its own.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Events.Signals
{
    using UnityUtilities.Communication.Signals.impl;

    public class GalbezoEventEndedSignal : Signal<GalbezoEvent>
    {
    }
}
