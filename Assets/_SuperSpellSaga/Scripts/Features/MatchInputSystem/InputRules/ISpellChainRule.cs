/*
 * One rule over a spell chain: it judges a chain, with a flag for whether the chain is completed,
 * and whether a grid entry may be added.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules
{
    public interface ISpellChainRule
    {
        bool IsSpellChainValid(ISpellChain chain, bool isCompleted);

        bool CanEntryBeAdded(ISpellChain chain, IGridEntry entry);
    }
}
