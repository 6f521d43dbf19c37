/*
 * A signal type whose dispatch carries one ISpellChainRuleSet.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals
{
    public class OverrideSpellChainRuleSetSignal : Signal<ISpellChainRuleSet>
    {
    }
}
