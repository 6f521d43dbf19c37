/*
 * A spell-chain value provider asset that turns a count of matching grid entries into a shown
 * number. Both public overloads reduce to a player and a spell level. The private GetValue counts
 * entries on the caster's grid, the opponents' grids or both, each through a composite filter
 * built from the configured meta information and categories. It then gives 0 when the count is
 * below minCount. Otherwise it gives the power, scaled by level if scaleByLevel is set, and
 * multiplies it by the count capped at maxCount if powerPerEntry is set.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Filters;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Collections.Filtering.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Spell Entries")]
    public class SpellEntryValueProviderDefinition : SpellChainValueProviderDefinition
    {
        [SerializeField]
        private bool includedCasterSpells = false;
        [SerializeField]
        private bool includedOpponentSpells = false;
        [SerializeField]
        private int minCount = 0;
        [SerializeField]
        private int maxCount = 0;
        [SerializeField]
        private int power = 0;
        [SerializeField]
        private bool powerPerEntry = false;
        [SerializeField]
        private bool scaleByLevel = false;
        [SerializeField]
        private SpellCategoryDefinition[] categories = null;
        [SerializeField]
        private EEffectMetaInformation[] spellMetaInformation = null;

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            // This assumes the first entry of the chain holds a SpellEntryAttachment.
            SpellEntryAttachment attachment = spellChain.First.Attachment as SpellEntryAttachment;
            // The level is cast to int because the private overload takes a plain int.
            return GetValue(spellChain.Owner, (int)attachment.Spell.Level);
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            // For a cast already queued, the caster and level come from the cast itself rather
            // than from a chain.
            return GetValue(spellCast.Caster, (int)spellCast.SpellLevel);
        }

        private ILocalizedText GetValue(SuperSpellPlayer player, int spellLevel)
        {
            // If neither includedCasterSpells nor includedOpponentSpells is set, count stays 0. It
            // then passes only when minCount is 0 or less.
            int count = 0;

            if (includedCasterSpells)
            {
                count += GetSpellCountOfPlayer(player);
            }

            if (includedOpponentSpells)
            {
                // Each opponent's matching entries are added to the total. For example, a caster
                // with 3 and two opponents with 2 and 1 give a count of 6 when both flags are set.
                foreach (SuperSpellPlayer opponent in GlobalContext.GetService<PlayerService>().GetOpponents(player))
                {
                    count += GetSpellCountOfPlayer(opponent);
                }
            }

            // Stays 0 when the count is below minCount. For example, 3 entries with minCount 5
            // show 0 whatever the power is.
            int targetValue = 0;
            // Power is scaled by level only when scaleByLevel is set. Without it, the configured
            // power is used as is.
            if (count >= minCount)
            {
                if (scaleByLevel)
                {
                    // With powerPerEntry off, the shown value is the level-scaled power, no matter
                    // how many entries there are.
                    targetValue = (int)SpellDefinition.GetCalculatedPower(spellLevel, power);
                }
                else
                {
                    targetValue = power;
                }
                if (powerPerEntry)
                {
                    // The cap applies only when powerPerEntry is set. For example, 6 entries with
                    // maxCount 4 and a level power of 10 gives 40.
                    count = Mathf.Min(count, maxCount);
                    targetValue *= count;
                }
            }

            // The number is wrapped as localized text so the panel can show it directly.
            return new LocalizedNumber(targetValue);
        }

        private int GetSpellCountOfPlayer(SuperSpellPlayer player)
        {
            int count = 0;

            IGameGrid grid = GlobalContext.GetModel<IGridModel>().GetGrid(player);
            // An empty grid always counts 0.
            if (!grid.IsEmpty)
            {
                // With no meta or category filters added, the composite filter decides whether
                // every entry passes.
                CompositeFilter<IGridEntry> filter = new CompositeFilter<IGridEntry>();
                // A filter is added only for a non-empty array, so an empty meta or category list
                // puts no limit on the entries.
                if (spellMetaInformation != null && spellMetaInformation.Length > 0)
                {
                    filter.Add(new SpellMetaGridEntryFilter(spellMetaInformation));
                }
                if (categories != null && categories.Length > 0)
                {
                    filter.Add(new SpellCategoryGridEntryFilter(categories));
                }

                var entries = grid.GetEntries();
                // The loop variable is typed GridEntry, so every entry the grid returns is cast to
                // that class as it is read.
                foreach (GridEntry entry in entries)
                {
                    if (filter.Accepts(entry))
                    {
                        count++;
                    }
                }
            }

            return count;
        }
    }
}
