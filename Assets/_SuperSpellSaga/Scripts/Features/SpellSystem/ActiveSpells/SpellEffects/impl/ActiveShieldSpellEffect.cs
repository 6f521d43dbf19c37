/*
 * Puts a damage-absorbing shield on each target of the spell while the effect is active, and
 * reacts when that shield blocks damage. Activate registers one ActiveShield with the shield model
 * and one ShieldModifier with the match damage model per target, and subscribes to the global
 * SpellBlockedSignal. Deactivate removes those same recorded instances, unsubscribes, and runs
 * either the timeout or the destroy effect. Shield power is not stored: the shield and the
 * modifier both call GetShieldPower, which reads the target's current Power from
 * spellData.Targets. On a complete block, a cloned cast aimed at the damage dealer drives the
 * OnBlock trigger, the block effect and the visualizer.
 */
using System.Collections.Generic;
using Collections.Filtering.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Modifiers.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells.SpellEffects.impl {

    public class ActiveShieldSpellEffect : TickingSpellEffect {

        /// <summary>
        /// Selects the cast power of the cloned cast built on a complete block: ShieldPower leaves
        /// it as cloned, while BlockedPower replaces it with the amount of damage blocked.
        /// </summary>
        public enum EBlockPowerModes {
            ShieldPower,
            BlockedPower
        };
        
        /// <summary>
        /// Assigned to every per-target ShieldModifier in Activate, and clones reuse the same
        /// filter instance.
        /// </summary>
        public IFilter<DealDamageVO> DamageFilter { get; set; }
        public ISpellEffect BlockEffect { get; set; }
        public ISpellEffect DestroyEffect { get; set; }
        public ISpellEffect TimeOutEffect { get; set; }

        public EBlockPowerModes BlockPowerMode;
        public ShieldBlockVisualizerDefinition BlockVisualizer { get; set; }
        
        /// <summary>
        /// One entry per target added in Activate, so that Deactivate can remove exactly the shield
        /// and modifier instances that were registered.
        /// </summary>
        private readonly List<ShieldEntry> activeModifiers;

        private class ShieldEntry {
            public readonly SuperSpellPlayer Player;
            public readonly ActiveShield Shield;
            public readonly ShieldModifier Modifier;

            public ShieldEntry( SuperSpellPlayer player, ActiveShield shield, ShieldModifier modifier ) {
                Player = player;
                Shield = shield;
                Modifier = modifier;
            }
        }
        
        /// <summary>
        /// Passes true for waitForTickFinish, so the base class runs the tick effect instance
        /// itself and schedules the next tick only after that effect signals it has finished.
        /// </summary>
        public ActiveShieldSpellEffect( ISpellEffect tickEffect, ObscuredInt activeDuration, ObscuredInt tickInterval) 
            : base(tickEffect, activeDuration, tickInterval, true) {
            activeModifiers = new List<ShieldEntry>();
        }
        
        public override void Activate() {
            base.Activate();
            // The signal is global, so this listener also hears blocks against players who are not
            // targets of this shield; OnDamageBlocked filters them out.
            GlobalContext.GetSignal<SpellBlockedSignal>().AddListener(OnDamageBlocked);

            ShieldModel shieldModel = GlobalContext.GetModel<ShieldModel>();
            foreach(SpellCastTargetVO target in spellData.Targets) {

                // A delegate is passed instead of a number, so power is read at the moment of use
                // and follows later changes to the target's Power.
                ShieldModifier modifier = new ShieldModifier(GetShieldPower);
                ActiveShield shield = new ActiveShield(target.Player, GetShieldPower);

                shieldModel.AddShield(target.Player, shield);
                modifier.Filter = DamageFilter;
                activeModifiers.Add(new ShieldEntry(target.Player, shield, modifier));

                GlobalContext.GetModel<IMatchDamageModel>().AddModifier(target.Player, modifier);
            }
        }

        private int GetShieldPower( SuperSpellPlayer target ) {
            // Find returns the first target entry for the player, and a player with no entry gets
            // 0. Example: with targets A at power 30 and B at power 10, B yields 10 and any other
            // player yields 0.
            SpellCastTargetVO targetVo = spellData.Targets.Find(targetInList => targetInList.Player==target);
            return targetVo?.Power??0;
        }

        public override void Deactivate( ESpellEffectTriggers trigger, object triggerData ) {
            // The base call runs first: it unsubscribes from match ticks and stops the active
            // sound unless the trigger is a timeout.
            base.Deactivate(trigger, triggerData);

            GlobalContext.GetSignal<SpellBlockedSignal>().RemoveListener(OnDamageBlocked);

            ShieldModel shieldModel = GlobalContext.GetModel<ShieldModel>();
            foreach(ShieldEntry entry in activeModifiers) {
                shieldModel.RemoveShield(entry.Player, entry.Shield);
                GlobalContext.GetModel<IMatchDamageModel>().RemoveModifier(entry.Player, entry.Modifier);
            }

            // A timeout runs TimeOutEffect and every other trigger runs DestroyEffect, both on the
            // original spell data and without cloning the effect.
            if( trigger==ESpellEffectTriggers.OnTimeOut ) {
                if( TimeOutEffect!=null ) {
                    TimeOutEffect.Execute(spellData);
                }
            }
            else {
                if (DestroyEffect != null) {
                    DestroyEffect.Execute(spellData);
                }
            }
        }
        
        /// <summary>
        /// The new instance starts with an empty activeModifiers list, so it registers nothing
        /// until its own Activate runs.
        /// </summary>
        public override ISpellEffect Clone() {
            ISpellEffect tickEffectClone = null;
            if( tickEffect!=null ) {
                tickEffectClone = tickEffect.Clone();
            }
            
            // The tick effect, block effect, destroy effect and timeout effect are cloned, but
            // DamageFilter and BlockVisualizer are shared, and BlockPowerMode is copied.
            ActiveShieldSpellEffect shieldEffect = new ActiveShieldSpellEffect(tickEffectClone, activeDuration, tickInterval) {
                ActiveAudioHandleFunc = ActiveAudioHandleFunc,
                ExecuteLastTick = ExecuteLastTick,
                DamageFilter = DamageFilter,
                BlockPowerMode = BlockPowerMode,
                BlockVisualizer = BlockVisualizer,
                TimeOutEffect = TimeOutEffect?.Clone()
            };

            if( BlockEffect!=null ) {
                shieldEffect.BlockEffect = BlockEffect.Clone();
            }

            if( DestroyEffect!=null ) {
                shieldEffect.DestroyEffect = DestroyEffect.Clone();
            }
            return shieldEffect;
        }

        private void OnDamageBlocked( DamageBlockVO block ) {
            // Ignores blocks whose damaged player is not one of this spell's targets.
            if( spellData.Targets.Find(targetVo => targetVo.Player==block.DamageVo.Target)==null ) {
                return;
            }

            // Runs for partial and complete blocks alike. HAS_BLOCKED holds the latest block
            // object, and BLOCKED_DAMAGE adds up across blocks starting from 0. Example: 12
            // already stored plus a block of 8 gives 20.
            spellData.SetSpellCastParameter(ESpellCastParameters.HAS_BLOCKED, block);
            int blockedDamage = spellData.GetSpellCastParameter(ESpellCastParameters.BLOCKED_DAMAGE, 0);
            spellData.SetSpellCastParameter(ESpellCastParameters.BLOCKED_DAMAGE, blockedDamage+block.BlockedDamage);
            
            if(block.IsBlockedCompletely) {

                //notify this shield it blocked something completely
                //And fire a block effect if set:

                SpellCastVO blockedSpellData = spellData.Clone(false);
                // Example: a complete block of 25 damage in BlockedPower mode gives the cloned
                // cast a power of 25.
                if( BlockPowerMode==EBlockPowerModes.BlockedPower ) {
                    blockedSpellData.CastPower = new SpellPowerModifiers.SpellPower(block.BlockedDamage);
                }

                // The damage dealer is added as a target of the clone, so block reactions are
                // directed at the attacker and not at the shielded player.
                blockedSpellData.Targets.Add(new SpellCastTargetVO(blockedSpellData, block.DamageVo.DamageDealer));
                // The OnBlock trigger fires before BlockEffect runs, with the cloned cast data and
                // the block object.
                spellData.SpellEntity.FireTrigger(ESpellEffectTriggers.OnBlock, blockedSpellData, block);
                
                if (BlockEffect != null) {
                    // A fresh clone of BlockEffect executes on every complete block, so each run
                    // uses its own instance.
                    BlockEffect.Clone().Execute(blockedSpellData);
                }

                if( BlockVisualizer!=null ) {
                    BlockVisualizer.Visualize(block, blockedSpellData);
                }
            }
            else if (DestroyEffect != null) {
                DestroyEffect.Execute(spellData);
            }
        }

        protected virtual void OnBlock( DamageBlockVO block ) {
            
        }
    }
}
