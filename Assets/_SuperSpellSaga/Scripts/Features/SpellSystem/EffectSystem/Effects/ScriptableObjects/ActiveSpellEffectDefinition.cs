/*
 * Builds a ticking spell effect from asset settings. GetEffect resolves the duration to ticks,
 * splits it into effectCount intervals, and wraps the optional tick effect so a tick visual and
 * sound can follow it. The returned sequence spawns visuals, starts the looping active audio, runs
 * the ticking effect, stops the audio and despawns the visuals, in that order.
 */
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
    [CreateAssetMenu(fileName = "SpellEffect_Ticking", menuName = "SuperSpellSaga/Spells/Effects/Active/Ticking", order = 84)]
    public class ActiveSpellEffectDefinition : ASpellEffectDefinition
    {
        //Settings
        [SerializeField] private EActiveSpellEffectDurations duration = default;
        [SerializeField] private bool executeLastTick = true;
        [SerializeField] private bool waitForTickEffectFinish = true;

        //Data
        [SerializeField] private ObscuredInt effectCount;
        [SerializeField] private ASpellEffectDefinition tickEffect = null;
        [SerializeField] private PrefabVisualizer visualizer;
        [SerializeField] private SpellAudioDefinition activeAudio;
        [SerializeField] private PrefabVisualizer tickVisualizer;
        [SerializeField] private SpellAudioDefinition tickAudio;

        //Dynamic Data
        [SerializeField] private AudioSpellEffect cachedAudioSpellEffect = null;

        public override ISpellEffect GetEffect()
        {
            ObscuredInt durationInTicks = GlobalContext.GetService<SpellDurationService>().GetStatusEffectTicks( this.duration );
            // There is no clamp here, so effectCount must be above zero or the int division
            // throws. For example, 20 ticks with 4 effects gives an interval of 5.
            ObscuredInt tickIntervallInTicks = (ObscuredInt)((int)durationInTicks / (int)this.effectCount );
            PrefabVisualizer activeVisuals = this.visualizer.Clone();

            StopAudioSpellEffect stopActiveSpellAudioEffect = new StopAudioSpellEffect();
            // The audio effect is kept in a field on the shared asset and overwritten by every
            // call. The handle function below is bound to this call's instance, so earlier effects
            // keep their own handle source.
            this.cachedAudioSpellEffect = new AudioSpellEffect( this.activeAudio, stopActiveSpellAudioEffect );

            ISpellEffect tickEffect = null;
            if (this.tickEffect != null)
            {
                tickEffect = this.tickEffect.GetEffect();
            }

            // The tick effect, possibly null, is wrapped together with GetSuccessSequence, passed
            // as a delegate that builds a follow-up effect from a result.
            TickingSpellEffect activeSpell = new TickingSpellEffect(
                new OnSpellEffectSuccessfullSpellEffect(
                    tickEffect,
                    this.GetSuccessSequence
                ),
                durationInTicks, tickIntervallInTicks, this.waitForTickEffectFinish
            );
            activeSpell.ActiveAudioHandleFunc = this.cachedAudioSpellEffect.GetAudioHandle;
            activeSpell.ExecuteLastTick = this.executeLastTick;

            // The stop effect comes after the ticking effect, so the active audio ends only once
            // ticking finishes, and before the visuals are removed.
            ISpellEffect activeEffect = new SpellEffectSequence(
                new VisualsSpawnerSpellEffect( activeVisuals ),
                this.cachedAudioSpellEffect,
                activeSpell,
                stopActiveSpellAudioEffect,
                new VisualsDespawnerSpellEffect( activeVisuals )
            );

            return activeEffect;
        }//END GetEffect


        /// <summary>
        /// Ignores its result argument and returns a new sequence on every call. The tickVisualizer
        /// asset itself is passed, not a clone, unlike the active visuals.
        /// </summary>
        private ISpellEffect GetSuccessSequence( ISpellEffectResult result )
        {
            return new SpellEffectSequence(
                new VisualsSpawnerSpellEffect( this.tickVisualizer ),
                new AudioSpellEffect( this.tickAudio )
            );
        }
    }
}
