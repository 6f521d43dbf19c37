/*
 * Read view of an ordered chain of grid entries owned by a player, with length, first and last
 * entries, membership test and index lookup.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs
{
    public interface ISpellChain
    {
        SuperSpellPlayer Owner { get; }

        List<IGridEntry> Entries { get; }

        ObscuredInt ChainLength { get; }

        IGridEntry First { get; }

        IGridEntry Last { get; }

        bool ContainsEntry(IGridEntry entry);

        ObscuredInt IndexOf(IGridEntry entry);

        /// <summary>
        /// One overload receives an existing SpellChain container and the other takes none; both
        /// return a SpellChain.
        /// </summary>
        SpellChain GetCopy(SpellChain container);

        SpellChain GetCopy();
    }
}
