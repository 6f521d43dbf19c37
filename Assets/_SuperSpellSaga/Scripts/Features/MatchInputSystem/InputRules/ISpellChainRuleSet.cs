/*
 * Groups spell chain rules, exposing them through GetRules and offering the same two checks as a
 * single rule, with the completion flag passed as an ObscuredBool.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules
{
    public interface ISpellChainRuleSet
    {
        IEnumerable<ISpellChainRule> GetRules();

        bool IsSpellChainValid(ISpellChain spellChain, ObscuredBool isCompleted);

        bool CanEntryBeAdded(ISpellChain spellChain, IGridEntry entry);
    }
}
