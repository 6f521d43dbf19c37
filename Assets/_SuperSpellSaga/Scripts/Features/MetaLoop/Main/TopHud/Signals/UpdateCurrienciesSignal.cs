/*
 * Delivers a User whose four currency totals the controller displays and copies into runtime
 * state.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals
{
    public class UpdateCurrienciesSignal : Signal<User>
    {
    }
}
