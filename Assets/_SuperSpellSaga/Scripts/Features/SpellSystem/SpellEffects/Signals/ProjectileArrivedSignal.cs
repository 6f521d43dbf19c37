/*
 * Signal type with no payload, adding nothing to its base.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Signals
{
    public class ProjectileArrivedSignal : Signal
    {

    }
}
