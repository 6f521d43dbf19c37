/*
 * Immutable data about one entry's place in a spell chain, derived from the chain and the entry's
 * index.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views
{
    public class SpellChainEventVO
    {
        public readonly bool IsStartOfSpell;
        public readonly bool IsEndOfSpell;
        public readonly int SpellPower;
        public readonly int IndexInChain;
        public readonly ISpellChain SpellChain;
        public readonly bool IsSpecialCard;


        public SpellChainEventVO(ISpellChain spellChain, int indexOfEntry)
        {
            SpellChain = spellChain;
            IndexInChain = indexOfEntry;
            IsStartOfSpell = IndexInChain == 0;
            // For a chain of length 3, index 0 is the start only and index 2 is the end only. In a
            // chain of one entry, that entry is both start and end.
            IsEndOfSpell = indexOfEntry == spellChain.ChainLength - 1;
            // True for every index except 0.
            IsSpecialCard = !IsStartOfSpell;
        }
    }
}
