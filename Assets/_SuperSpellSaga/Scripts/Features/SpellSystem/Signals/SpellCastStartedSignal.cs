/*
 * Signal type whose dispatch carries the SpellCastVO of a cast.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals {
    public class SpellCastStartedSignal:Signal<SpellCastVO> {
    }
}
