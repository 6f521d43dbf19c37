/*
 * Builds an effect that shows a cast visual and plays looping audio, waits a fixed number of
 * ticks, then plays an impact sound, removes the visual and runs the final spell effect. Each step
 * starts only after the previous one reports finished, so the delay holds back everything after
 * it.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Helpers.Filters;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
    [CreateAssetMenu( fileName = "SpellEffect_AllPlayers", menuName = "SuperSpellSaga/Spells/Effects/All Players", order = 65 )]
    public class AllPlayersTargetSpellEffectDefinition : ASpellEffectDefinition
    {
        //Data
        [SerializeField] protected ObscuredInt impactDelay = (ObscuredInt)4;
        
        //Render Data
        [SerializeField] private PrefabVisualizer applyVisualizer;
        [SerializeField] private SpellAudioDefinition activeSpellAudioProvider;
        [SerializeField] private SpellAudioDefinition impactAudioProvider;
        
        
        public override ISpellEffect GetEffect()
        {
            StopAudioSpellEffect stopActiveSpellAudioEffect = new StopAudioSpellEffect();
            // Cloned once per call and passed to both the spawner and the despawner so they act on
            // the same instance.
            PrefabVisualizer usedApplyVisualizer = this.applyVisualizer.Clone();
            
            // The shared stop effect is given to the looping audio and then runs right after the
            // delay, ending that audio before the impact sound plays.
            return new SpellEffectSequence(
                new VisualsSpawnerSpellEffect( usedApplyVisualizer ),
                new AudioSpellEffect( this.activeSpellAudioProvider, stopActiveSpellAudioEffect ),
                new DelaySpellEffect( (int)this.impactDelay ),
                stopActiveSpellAudioEffect,
                new AudioSpellEffect( impactAudioProvider ),
                new VisualsDespawnerSpellEffect( usedApplyVisualizer ),
                this.GetSpellEffect()
            );
        }

        /// <summary>
        /// Hook for the last step of the sequence. The base returns a damage effect, and a subclass
        /// can swap in another effect while keeping the delay and feedback steps.
        /// </summary>
        protected virtual ISpellEffect GetSpellEffect()
        {
            return new EffectImpl.DamageSpellEffect();
        }
    }//ENDCLASS
}
