/*
 * Enforces a minimum chain length, but only once the chain is completed.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules
{
    public class MinimalLengthSpellChainRule : ISpellChainRule
    {
        private readonly ObscuredInt minimalLength;

        public MinimalLengthSpellChainRule(ObscuredInt minimalLength)
        {
            this.minimalLength = minimalLength;
        }

        public bool IsSpellChainValid(ISpellChain chain, bool isCompleted) 
        {
            // A chain still being built always passes: with a minimum of 2, a one-entry chain
            // passes while building and fails once completed.
            return !isCompleted || chain.ChainLength >= minimalLength;
        }

        public bool CanEntryBeAdded(ISpellChain chain, IGridEntry entry)
        {
            // Length never blocks adding an entry.
            return true;
        }

        public override string ToString()
        {
            return "Minimal chain length of "+minimalLength;
        }
    }
}
