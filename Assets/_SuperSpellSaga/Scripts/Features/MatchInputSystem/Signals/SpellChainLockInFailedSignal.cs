/*
 * A signal type whose dispatch carries one ISpellChain.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals
{
    public class SpellChainLockInFailedSignal : Signal<ISpellChain>
    {
    }
}
