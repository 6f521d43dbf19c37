/*
 * Signal that carries a ManaDropData payload to its listeners.
 */
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Data;
using UnityEngine;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Signals
{
    public class DropManaSignal : Signal<ManaDropData>
    {
    }
}
