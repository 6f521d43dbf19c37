/*
 * Yields the spell's power only when the player has enough qualifying grid entries, optionally
 * multiplied by that count. Entries are counted per configured mana type through GridEntryService,
 * or as the whole grid's entry count when no types are set. For a chain, the power comes from
 * SpellCalculationService and the chain length is subtracted from the count. A finished cast uses
 * its cast power and subtracts nothing.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
    using System.Collections.Generic;
    using Assets.GameToolBox.GameUtilities.Pooling.impl;
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using UnityEngine;

    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Grid Entries of Mana Types")]
    public class GridEntryOfManaValueProviderDefinition : SpellChainValueProviderDefinition
    {
        /// <summary>
        /// Null or empty means every grid entry counts, whatever its mana.
        /// </summary>
        [SerializeField] private List<ManaDefinition> manaTypes = null;
        [SerializeField] private int minEntries = 0;
        /// <summary>
        /// Caps the count used for multiplying; with the default 0 and minEntries at 0,
        /// powerPerEntry turns any passing result into 0.
        /// </summary>
        [SerializeField] private int maxEntries;
        [SerializeField] private bool powerPerEntry = false;

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            var scalledPower = GameUtilities.Communication.Registries.impl.GlobalContext.GetService<Features.SpellSystem.Common.Services.SpellCalculationService>().GetSpellPower(spellChain);
            // The chain length is later subtracted from the entry count, so 5 qualifying entries
            // with a 3-long chain count as 2.
            return this.GetValue(spellChain.Owner, (int)spellChain.ChainLength, (int)scalledPower);
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            // A cast subtracts no length and uses its recorded cast power.
            return GetValue(spellCast.Caster, 0, (int)spellCast.CastPower);
        }

        private ILocalizedText GetValue(SuperSpellPlayer player, int spellLength, int spellPower)
        {
            // Example: 7 qualifying entries, length 2, minEntries 3, maxEntries 4, powerPerEntry
            // on and power 10 give a count of 5, clamped to 4, for 40; a count below minEntries
            // gives 0.
            var entryCount = this.GetEntryCount(player) - spellLength;
            int power = 0;
            if (entryCount >=  this.minEntries)
            {
                entryCount = Mathf.Min(entryCount, this.maxEntries);
                power = spellPower;
                if (this.powerPerEntry)
                {
                    power *= entryCount;
                }
            }
            return new LocalizedNumber(power, false);
        }

        private int GetEntryCount(SuperSpellPlayer player)
        {
            // The pooled buffer is reused for each mana type, cleared after each one and returned
            // to the pool at the end on both branches.
            var buf = ListPool<Features.GridSystem.Scrolls.IGridEntry>.Get();
            var count = 0;
            if (this.manaTypes != null && this.manaTypes.Count > 0)
            {
                foreach (var manaDef in this.manaTypes)
                {
                    // A mana type listed twice is counted twice.
                    GameUtilities.Communication.Registries.impl.GlobalContext.GetService<Features.GridSystem.Services.GridEntryService>().GetEntriesOfManaType(player, manaDef, buf);
                    count += buf.Count;
                    buf.Clear();
                }
            }
            else
            {
                count = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<Features.GridSystem.Models.IGridModel>().GetGrid(player).GetEntryCount();
            }
            ListPool<Features.GridSystem.Scrolls.IGridEntry>.Pool(buf);
            return count;
        }
    }
}
