/*
 * Computes damage from how far the target's most common mana type outnumbers the runner-up on
 * their grid. A chain preview targets the owner's opponent and takes the level from the first
 * entry's spell, while a cast sums the result over every cast target at the cast's spell level.
 * For each target, grid entries are tallied by mana id into the shared entries list, the top two
 * counts are compared, and the gap is multiplied by the level-scaled damage per element. The list
 * lives on the asset and is cleared after each tally, so calls must not overlap.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
    using Assets._SuperSpellSaga.Scripts.Core.Registries;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using System.Collections.Generic;
    using UnityEngine;

    using GameUtilities.Communication.Registries.impl;

    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Dominant mana")]
    public class DominantManaValueProviderDefinition : SpellChainValueProviderDefinition
    {
        /// <summary>
        /// Running tally for one mana type: its id and how many grid entries carry it.
        /// </summary>
        private struct CompareEntry
        {
            public int Id;
            public int Count;
        }

        /// <summary>
        /// Scratch buffer reused across calls; it is empty between calls because
        /// GetDominantManaAmount(target) clears it after reading the result.
        /// </summary>
        private readonly List<CompareEntry> entries = new List<CompareEntry>();

        /// <summary>
        /// Base damage for each unit of lead, scaled by spell level before use.
        /// </summary>
        [SerializeField] private int damagePerElement;

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            var target = GlobalContext.GetService<PlayerService>().GetOpponent(spellChain.Owner);
            // Direct cast: the chain's first entry must carry a SpellEntryAttachment, otherwise an
            // InvalidCastException is thrown.
            var spellEntryAttachment = (SpellEntryAttachment)spellChain.First.Attachment;
            return new LocalizedNumber(this.CalculateDamage(target, (int)spellEntryAttachment.Spell.Level), false);
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            int damage = 0;
            // Each target is tallied on its own, so two targets with leads of 3 and 1 give (3 + 1)
            // times the scaled per-element damage.
            foreach (var castTarget in spellCast.Targets)
            {
                damage += CalculateDamage(castTarget.Player, (int)spellCast.SpellLevel);
            }
            return new LocalizedNumber(damage, false);
        }

        private int CalculateDamage(SuperSpellPlayer target, int spellLevel)
        {
            var manaAmount = this.GetDominantManaAmount(target);
            var alteredDamagePerElement = SpellDefinition.GetCalculatedPower(spellLevel, this.damagePerElement);
            // Example: fire 5, water 3 and earth 1 give a lead of 2; with a scaled per-element
            // damage of 4 the result is 8.
            return manaAmount * alteredDamagePerElement;
        }

        private int GetDominantManaAmount(SuperSpellPlayer target)
        {
            foreach (var entry in GlobalContext.GetModel<IGridModel>().GetGrid(target).GetEntries())
            {
                // Null entries are skipped and add to no tally.
                if (entry != null)
                {
                    this.AddManaEntry(entry.Attachment.ManaType);
                }
            }
            var result = this.GetDominantManaAmount();
            // Clearing after the result is read keeps the shared list empty for the next target or
            // call.
            this.entries.Clear();
            return result;
        }

        private int GetDominantManaAmount()
        {
            // No mana yields 0; a single mana type yields its full count, because there is no
            // runner-up to subtract.
            if (this.entries.Count == 0)
            {
                return 0;
            }
            else if (this.entries.Count == 1)
            {
                return this.entries[0].Count;
            }

            // Negating the ascending comparison sorts by count in descending order; a tie at the
            // top leaves a lead of 0.
            this.entries.Sort((a, b) =>
            {
                return a.Count.CompareTo(b.Count) * -1;
            });

            return this.entries[0].Count - this.entries[1].Count;
        }

        private void AddManaEntry(ManaDefinition mana)
        {
            // Linear search by id. A match is copied out, incremented and written back, because
            // CompareEntry is a struct and the list indexer returns a copy.
            for (int i=0;i<this.entries.Count;i++)
            {
                var entry = this.entries[i];
                if (entry.Id == mana.Id)
                {
                    ++entry.Count;
                    this.entries[i] = entry;
                    return;
                }
            }
            this.entries.Add(new CompareEntry
            {
                Id = mana.Id,
                Count = 1
            });
        }
    }
}
