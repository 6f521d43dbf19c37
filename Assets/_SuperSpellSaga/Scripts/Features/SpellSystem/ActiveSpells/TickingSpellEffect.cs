/*
 * Repeats a tick effect at a fixed interval of match ticks while an active spell runs, driven by
 * the global MatchTickSignal. Activate stores nextTick as the current tick plus the interval and
 * subscribes; OnTick runs Tick when the match tick equals nextTick, and the next tick is scheduled
 * either immediately or after the effect's finished signal. Deactivate clears isActive,
 * unsubscribes, stops the active sound for triggers other than a timeout, and then defers to the
 * base class. With a null tick effect nothing is scheduled.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.Abstract;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells {
    public class TickingSpellEffect:AActiveSpellEffect {
        protected readonly ObscuredInt tickInterval;
        protected readonly ISpellEffect tickEffect;

        /// <summary>
        /// When true, the same tick effect instance runs and the next tick waits for its finished
        /// signal; when false, a fresh clone runs and the next tick is scheduled at once.
        /// </summary>
        private bool waitForTickFinish;
        
        /// <summary>
        /// Compared for equality with the current match tick, so the effect fires only on exactly
        /// this tick number.
        /// </summary>
        private ObscuredInt nextTick;

        /// <summary>
        /// Defaults to true in the constructor; when false, a tick whose next interval would pass
        /// the spell's EndTick is skipped.
        /// </summary>
        public bool ExecuteLastTick { get; set; }

        public Func<AudioPlayerHandle> ActiveAudioHandleFunc {
            get; 
            set;
        }

        /// <summary>
        /// Cleared in Deactivate, so a tick effect finishing after deactivation does not schedule
        /// another tick.
        /// </summary>
        protected bool isActive { get; private set; }

        public TickingSpellEffect( ISpellEffect tickEffect, ObscuredInt activeDuration, ObscuredInt tickInterval, bool waitForTickFinish )
            :base(activeDuration) {
            this.tickInterval = tickInterval;
            this.tickEffect = tickEffect;
            this.waitForTickFinish = waitForTickFinish;

            ExecuteLastTick = true;
        }

        public override ISpellEffect Clone() {
            // The clone gets its own copy of the tick effect, and the settings are copied.
            return new TickingSpellEffect(tickEffect != null ? tickEffect.Clone() : null, activeDuration, tickInterval, waitForTickFinish) {
                ActiveAudioHandleFunc = ActiveAudioHandleFunc,
                ExecuteLastTick = ExecuteLastTick
            };
        }

        public override void Activate() {
            isActive = true;
            if( tickEffect != null ) {
                SetupNextEffectTick();
                GlobalContext.GetSignal<MatchTickSignal>().AddListener(OnTick);
            }
        }

        public override void Deactivate( ESpellEffectTriggers trigger, object triggerData ) {
            isActive = false;
            // Removed unconditionally, including when Activate subscribed nothing because the tick
            // effect was null.
            GlobalContext.GetSignal<MatchTickSignal>().RemoveListener(OnTick);

            if( ActiveAudioHandleFunc!=null && trigger!=ESpellEffectTriggers.OnTimeOut ) {
                AudioPlayerHandle audioHandle = ActiveAudioHandleFunc.Invoke();
                if( audioHandle!=null ) {
                    GlobalContext.GetService<AudioPlayerService>().StopSound(audioHandle);
                }
            }
            
            base.Deactivate(trigger, triggerData);
        }

        protected void Tick() {
         
            if(waitForTickFinish) {
                tickEffect.ExecutionFinishedSignal.AddListenerOnce(OnTickEffectFinished);
                tickEffect.Execute(spellData);
            }
            else {
                tickEffect.Clone().Execute(spellData);
                SetupNextEffectTick();
            }
        }

        private void OnTick() {
            // Ticks continue only while the active spell runs, or when its deactivation trigger is
            // OnTimeOut.
            if (!activeSpell.IsRunning && activeSpell.DeactivateTrigger!=ESpellEffectTriggers.OnTimeOut) {
                return;
            }
            
            ObscuredInt currentTick = GlobalContext.GetModel<IMatchStateModel>().CurrentTick;
            if( nextTick != currentTick )
                return;
            
            // Example: interval 10 and EndTick 55. At tick 40, 50 ≤ 55, so it runs; at tick 50, 60
            // > 55, so it runs only if ExecuteLastTick. A skipped tick leaves nextTick unchanged,
            // so no later tick matches again.
            if (currentTick + tickInterval <= activeSpell.EndTick || ExecuteLastTick) {
                Tick();
            }
            
        }

        private void OnTickEffectFinished( ISpellEffectResult spellEffectResult ) {
            if(isActive) {
                SetupNextEffectTick();
            }
        }

        private void SetupNextEffectTick() {
            // Counts from the tick at scheduling time. In waiting mode, an effect finishing at
            // tick 57 with interval 10 gives nextTick 67.
            nextTick = (ObscuredInt)(GlobalContext.GetModel<IMatchStateModel>().CurrentTick+tickInterval);
        }
    }
}
