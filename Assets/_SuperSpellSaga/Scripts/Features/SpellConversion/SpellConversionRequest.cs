/*
 * Collects the spells and spell points a player picks for one conversion, tagged with the source
 * id given at construction. AddSpell builds the entry list on first use and merges repeated
 * additions of a spell, matched with ==, into one entry, noting at creation whether the spell was
 * upgradeable. SpellConversionService reads the count, entries and total, and GetBackendEntries
 * builds the network payload from entries with positive points.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellConversion
{
    public class SpellConversionRequest
    {
        public readonly int SourceId;

        /// <summary>
        /// Null until the first AddSpell call.
        /// </summary>
        private List<Entry> entries;

        public int EntryCount
        {
            get { return entries?.Count ?? 0; }
        }

        public SpellConversionRequest(int sourceId)
        {
            SourceId = sourceId;
        }

        public void AddSpell(SpellVO spell, int spellPoints)
        {
            if (entries == null)
                entries = new List<Entry>();

            Entry entry = GetEntry(spell, true);
            // Points add to an existing entry: AddSpell(s, 3) then AddSpell(s, 2) leaves one entry
            // for s holding 5.
            entry.SpellPoints += spellPoints;
        }

        private Entry GetEntry(SpellVO spell, bool forceCreation)
        {
            foreach (Entry entry in entries)
            {
                if (entry.Spell == spell)
                    return entry;
            }

            if (forceCreation)
            {
                Entry entry = new Entry();
                entry.Spell = spell;
                entry.SpellPoints = 0;
                // Captured once, when the entry is made; the service compares it with the spell's
                // state after conversion to decide which upgrade notifications to remove.
                entry.WasUpgradeable = spell.IsUpgradeable();
                entries.Add(entry);
                return entry;
            }

            return null;
        }

        public void RemoveSpell(SpellVO spell)
        {
            entries.RemoveAll(entry => spell == entry.Spell);
        }

        public void Clear()
        {
            entries?.Clear();
        }

        public IEnumerable<IEntry> GetEntries()
        {
            // Returns the live list itself, or null before the first AddSpell.
            return entries;
        }

        public int GetTotalPoints()
        {
            int totalPoints = 0;
            foreach(Entry entry in entries)
            {
                totalPoints += entry.SpellPoints;
            }
            return totalPoints;
        }

        public List<BackendSpellConversionData> GetBackendEntries()
        {
            List<BackendSpellConversionData> result 
                = new List<BackendSpellConversionData>(entries?.Count ?? 0);
            if(entries != null)
            {
                foreach (Entry entry in entries)
                {
                    // Entries whose total is zero or below are left out, so the payload can be
                    // shorter than EntryCount.
                    if (entry.SpellPoints > 0)
                    {
                        result.Add(new BackendSpellConversionData
                        {
                            heroId = entry.Spell.Owner.Owner.Id,
                            spellSlotDefinitionId = (int)entry.Spell.SpellSlotDefinitionId,
                            spellPoints = entry.SpellPoints,
                        });
                    }
                }
            }
            return result;
        }

        public interface IEntry
        {
            SpellVO Spell { get; }
            int SpellPoints { get; }
            bool WasUpgradeable { get; }
        }

        public class Entry : IEntry
        {
            public SpellVO Spell { get; set; }
            public int SpellPoints { get; set; }

            public bool WasUpgradeable { get; set; }
        }
    }
}
