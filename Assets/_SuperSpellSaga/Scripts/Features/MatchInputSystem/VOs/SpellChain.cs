using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs
{
    /// <summary>
    /// The grid entries a player has chained up, in the order they were picked.
    /// </summary>
    public class SpellChain : ISpellChain
    {
        public SuperSpellPlayer Owner { get; set; }

        public List<IGridEntry> Entries { get; private set; }

        public ObscuredInt ChainLength
        {
            get { return Entries.Count; }
        }

        /// <summary>
        /// The entry at the given position of the chain.
        /// </summary>
        public IGridEntry this[int index]
        {
            get { return Entries[index]; }
        }

        public IGridEntry First
        {
            get { return Entries.Count > 0 ? Entries[0] : null; }
        }

        public IGridEntry Last
        {
            get { return Entries.Count > 0 ? Entries[Entries.Count - 1] : null; }
        }

        public SpellChain(SuperSpellPlayer owner)
        {
            Owner = owner;
            Entries = new List<IGridEntry>();
        }

        public bool ContainsEntry(IGridEntry entry)
        {
            return Entries.Contains(entry);
        }

        public ObscuredInt IndexOf(IGridEntry entry)
        {
            return Entries.IndexOf(entry);
        }

        /// <summary>
        /// Makes the container hold this chain's owner and entries and returns it.
        /// </summary>
        public SpellChain GetCopy(SpellChain container)
        {
            container.Owner = Owner;
            container.Entries.Clear();
            container.Entries.AddRange(Entries);
            return container;
        }

        public SpellChain GetCopy()
        {
            return GetCopy(new SpellChain(Owner));
        }

        /// <summary>
        /// A hash of the entry ids in chain order: chains of the same entries in the same order
        /// give the same hash.
        /// </summary>
        public ObscuredLong GetSimpleHash()
        {
            long hash = 17;
            foreach (IGridEntry entry in Entries)
            {
                hash = hash * 31 + (int) entry.Id;
            }

            return hash;
        }
    }
}
