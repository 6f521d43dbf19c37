/*
 * Spawns one mana drop per stored grid entry, at that entry's world position, and then adds a
 * fixed XP amount to the caster. The entries list is fixed at construction and holds
 * DestroyedGridEntryVo records, the same type DestroyGridEntriesSpellEffect reports. Each drop is
 * sent through DropManaSignal and carries an optional custom projector.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Data;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Spell effect that destroys matching entries on the grid and charges the bar
    /// </summary>
    public class ChargeSpellBarSpellEffect : ASpellEffect
    {
        private readonly ObscuredInt chargeAmount;

        /// <summary>
        /// Shared with every clone made from this effect, not copied.
        /// </summary>
        private readonly List<DestroyedGridEntryVo> entries;

        /// <summary>
        /// Attached to every drop that Execute dispatches; Clone does not pass it on to the new
        /// instance.
        /// </summary>
        public ManaDropProjector CustomManaDropProjector { get; set; }


        public ChargeSpellBarSpellEffect(ObscuredInt chargeAmount,
                                         List<DestroyedGridEntryVo> entries)
        {
            this.chargeAmount = chargeAmount;
            this.entries = entries;
        }

        public override void Execute(SpellCastVO castVo)
        {
            DropManaSignal signal = GlobalContext.GetSignal<DropManaSignal>();

            foreach (DestroyedGridEntryVo entry in entries)
            {
                // Each entry is located on the grid of its own owner, which may differ from the
                // caster.
                Vector3 position = GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(entry.Owner).GetWorldPosition(entry.Coordinate);
                // Each drop carries the caster, whichever player's grid the entry was on.
                signal.Dispatch(new ManaDropData(castVo.Caster, position){CustomDropProjector = CustomManaDropProjector});
            }

            // XP goes to the caster once per Execute, not once per entry; an empty entries list
            // still grants it.
            castVo.Caster.EarnXp(chargeAmount);
        }

        public override ISpellEffect Clone()
        {
            return new ChargeSpellBarSpellEffect(chargeAmount, entries);
        }
    }
}
