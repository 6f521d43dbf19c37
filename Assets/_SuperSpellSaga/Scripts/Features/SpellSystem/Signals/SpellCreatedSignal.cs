/*
 * Signal type that carries an ISpellChain as its payload.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals {
    public class SpellCreatedSignal : Signal<ISpellChain> {

    }
}
