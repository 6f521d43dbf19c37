/*
 * Computes a spell chain's power and the values derived from it. GetSpellPower makes two passes,
 * each over the chain's grid entries and then the owner's player modifiers. The first pass chains
 * each modifier on the running power. The second applies total modifiers, which also see the power
 * as it stood after the first pass. Each modifier that reports a change is recorded on the
 * SpellPower result with its mode and entry index. The predicted value builds on that power, and
 * damage normalization stands alone.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services
{
    public class SpellCalculationService : IService
    {
        public SpellPower GetSpellPower(ISpellChain spellChain)
        {
            List<ISpellPowerModifier> playerModifiers = GlobalContext.GetModel<ISpellPowerModifierModel>().GetModifiers(spellChain.Owner);

            SpellPower result = new SpellPower(0);

            for (int i = 0; i < spellChain.Entries.Count; i++)
            {
                IGridEntry entry = spellChain.Entries[i];
                // Index i ties recorded modifiers to their grid entry; player modifiers are
                // recorded with -1.
                ApplyModifiers(spellChain, result, entry.Attachment.SpellPowerModifiers, i);
            }
            ApplyModifiers(spellChain, result, playerModifiers, -1);

            // Taken after all plain modifiers, so every total modifier receives the same base
            // however earlier total modifiers changed result.Power.
            ObscuredInt unmodifiedTotalSpellPower = result.Power;
            for (int i = 0; i < spellChain.Entries.Count; i++)
            {
                IGridEntry entry = spellChain.Entries[i];
                ApplyTotalModifiers(spellChain, result, unmodifiedTotalSpellPower, entry.Attachment.SpellPowerModifiers, i);
            }
            ApplyTotalModifiers(spellChain, result, unmodifiedTotalSpellPower, playerModifiers, -1);

            return result;
        }
        private void ApplyModifiers(ISpellChain spellChain, SpellPower result, List<ISpellPowerModifier> modifiers, int entryIndex)
        {
            foreach (ISpellPowerModifier spellPowerModifier in modifiers)
            {
                // Each modifier sees the power left by the one before it. Results with
                // HasBeenModified false are ignored and not recorded.
                SpellPowerModificationResult modificationResult = spellPowerModifier.ModifySpellPower(spellChain, result.Power);

                if (modificationResult.HasBeenModified)
                {
                    result.Power = modificationResult.Power;
                    result.AddModifier(ESpellPowerModifierModes.SpellPower, spellPowerModifier, entryIndex);
                }
            }
        }
        private void ApplyTotalModifiers(ISpellChain spellChain, SpellPower result, ObscuredInt unmodifiedTotalSpellPower, List<ISpellPowerModifier> modifiers, int entryIndex)
        {
            foreach (ISpellPowerModifier spellPowerModifier in modifiers)
            {
                SpellPowerModificationResult modificationResult = spellPowerModifier.ModifyTotalSpellPower(spellChain, result.Power, unmodifiedTotalSpellPower);

                if (modificationResult.HasBeenModified)
                {
                    result.Power = modificationResult.Power;
                    result.AddModifier(ESpellPowerModifierModes.TotalSpellPower, spellPowerModifier, entryIndex);
                }
            }
        }

        public ObscuredInt GetPredictedSpellValue(ISpellChain spellChain)
        {
            SpellEntryAttachment firstEntry = spellChain.First.Attachment as SpellEntryAttachment;

            if (firstEntry != null)
            {
                ObscuredInt value = GetPredictedSpellValue(GetSpellPower(spellChain).Power, firstEntry.Spell.Level, firstEntry.Spell.SpellDefinition);

                foreach (IGridEntry entry in spellChain.Entries)
                {
                    // Each spell entry other than the first lowers the prediction by one, so a
                    // base of 25 with three spell entries gives 23. A chain whose first entry is
                    // not a spell yields 0.
                    if (entry != spellChain.First && entry.Attachment is SpellEntryAttachment)
                        value--;
                }

                return value;
            }

            return 0;
        }
        public ObscuredInt NormalizeDamage(SuperSpellPlayer target, ObscuredInt damage)
        {
            // Divides damage by GetMaxHitpointsFromAllPlayers as a float, clamps it to 0..1 and
            // scales it to a rounded percentage. 30 over 120 gives 25, 150 over 120 gives 100, and
            // negative damage gives 0.
            return Mathf.RoundToInt(Mathf.Clamp((float) (int) damage / (int) GlobalContext.GetModel<IPlayerModel>().GetMaxHitpointsFromAllPlayers(), 0f, 1f) * 100f);
        }
        public ObscuredInt GetPredictedSpellValue(ObscuredInt castPower, ObscuredInt spellLevel, SpellDefinition spell)
        {
            // Cast power times projectile count, plus the level-scaled secondary value floored at
            // zero. Power 12, three projectiles and a secondary value of -5 give 36.
            return (int) castPower *  (int) spell.MetaInfoProjectileCount + Mathf.Max(((ObscuredInt) spell.GetCalculatedMetaInfoSecondaryValue(spellLevel)), 0);
        }
    }
}
