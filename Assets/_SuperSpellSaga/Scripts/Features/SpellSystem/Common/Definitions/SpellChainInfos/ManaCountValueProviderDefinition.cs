/*
 * Spell-chain value asset whose number grows with the mana entries on player grids. GetValue gets
 * spell power from SpellCalculationService for a chain, or from CastPower for a cast. GetPower
 * then clamps the mana count and combines the two. GetManaCount sums the chosen players,
 * GetManaCountOfPlayer sums the chosen mana types, and the grid overload counts matching entries.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Mana Count")]
    public class ManaCountValueProviderDefinition : SpellChainValueProviderDefinition
    {
        [SerializeField, Tooltip("Uses the total mana count if the list is empty")]
        private List<ManaDefinition> manaTypes = null;
        [SerializeField]
        private int basePower = 0;
        /// <summary>
        /// Threshold: below this clamped count, only basePower is returned.
        /// </summary>
        [SerializeField]
        private int minCount = 0;
        /// <summary>
        /// Upper cap applied with Mathf.Min before the threshold check.
        /// </summary>
        [SerializeField]
        private int maxCount = 0;
        [SerializeField]
        private bool includeCaster = false;
        [SerializeField]
        private bool includeTarget = false;

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            // The chain's first entry carries the spell; its level and the service's power feed
            // GetPower.
            SpellEntryAttachment attachment = spellChain.First.Attachment as SpellEntryAttachment;
            ObscuredInt power = GlobalContext.GetService<SpellCalculationService>().GetSpellPower(spellChain);
            return new LocalizedNumber(GetPower(spellChain.Owner, (int)attachment.Spell.Level, power));
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return new LocalizedNumber(GetPower(spellCast.Caster, (int)spellCast.SpellLevel, (int)spellCast.CastPower));
        }

        private int GetPower(SuperSpellPlayer player, int spellLevel, int spellPower)
        {
            // Worked example: power 4, raw count 7, maxCount 5, minCount 2, basePower 1 gives a
            // count of 5 and a result of 4 * 5 + 1 = 21.
            int manaCount = Mathf.Min(GetManaCount(player), maxCount);
            if (manaCount >= minCount)
                {
                    return spellPower * manaCount + basePower;
            }
            return basePower;
        }

        private int GetManaCount(SuperSpellPlayer caster)
        {
            // If both includeCaster and includeTarget are false, the count stays 0.
            int manaCount = 0;

			if (includeCaster)
			{
				manaCount += GetManaCountOfPlayer(caster);
			}

			if (includeTarget)
			{
                // Adds the count for every opponent PlayerService returns for the caster.
                foreach (SuperSpellPlayer opponent in GlobalContext.GetService<PlayerService>().GetOpponents(caster))
                {
                    manaCount += GetManaCountOfPlayer(opponent);
                }
            }

            return manaCount;
        }

        private int GetManaCountOfPlayer(SuperSpellPlayer player)
        {
            IGameGrid grid = GlobalContext.GetModel<IGridModel>().GetGrid(player);

            // A null or empty list means every mana entry counts, regardless of type.
            if (manaTypes == null || manaTypes.Count == 0)
            {
                return GetManaCount(grid);
            }

            int manaCount = 0;
            // Each listed type adds its own count, so a type listed twice is counted twice.
            foreach (ManaDefinition manaType in manaTypes)
            {
                manaCount += GetManaCount(grid, manaType);
            }
            return manaCount;
        }

        private int GetManaCount(IGameGrid grid, ManaDefinition manaType = null)
		{
            int count = 0;
            var entries = grid.GetEntries();
            foreach (GridEntry entry in entries)
            {
                // A null manaType accepts any type; the entry still counts only if its attachment
                // is a ManaEntryAttachment.
                if (manaType == null || entry.Attachment.ManaType == manaType)
                {
                    if (entry.Attachment is ManaEntryAttachment)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }
}
