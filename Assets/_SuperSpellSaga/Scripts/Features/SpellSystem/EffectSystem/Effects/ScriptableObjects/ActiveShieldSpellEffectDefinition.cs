/*
 * Builds the runtime effect tree for a timed spell shield from asset settings. GetEffect turns the
 * configured duration into ticks, derives a tick interval, and sets up an ActiveShieldSpellEffect
 * with a damage filter, block feedback and separate time-out and destroy sequences. One cloned
 * visualizer and one StopAudioSpellEffect are shared across all of these branches, so they act on
 * the same instances. The shield is wrapped in an outer sequence: visuals are spawned and audio
 * started before it, and visuals are despawned after it.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Helpers.Filters;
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
    [CreateAssetMenu(fileName = "SpellEffect_ActiveShield", menuName = "SuperSpellSaga/Spells/Effects/Active/Shield", order = 83)]
    public class ActiveShieldSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField] private EActiveSpellEffectDurations duration = default;
        [SerializeField] private ActiveShieldSpellEffect.EBlockPowerModes blockPowerMode;
        [SerializeField] private PrefabVisualizer visualizer = null;
        [SerializeField] private PrefabVisualizer destroyedVisualizer = null;
        [SerializeField] private ShieldBlockVisualizerDefinition shieldBlockVisualizer = default;
        [SerializeField] private SpellAudioDefinition blockedAudio;
        [SerializeField] private SpellAudioDefinition destroyedAudio;
        [SerializeField] protected SpellAudioDefinition activeAudio;
        [SerializeField] private bool executeLastTick = true;
        [SerializeField] private ASpellEffectDefinition tickEffect = null;
        [SerializeField] private ObscuredInt tickCount;


        public override ISpellEffect GetEffect()
        {
            // SpellDurationService resolves the duration enum to a tick count, so the asset holds
            // no raw tick length.
            ObscuredInt durationInTicks = GlobalContext.GetService<SpellDurationService>().GetStatusEffectTicks( this.duration );
            // Integer division spreads tickCount ticks over the duration. For example, 30 ticks
            // with tickCount 3 gives 10, and 10 ticks with 3 gives 3 after truncation. A tickCount
            // of 0 or less is clamped to 1, so the interval becomes the whole duration instead of
            // dividing by zero.
            ObscuredInt tickIntervallInTicks = (ObscuredInt)((int)durationInTicks / (Mathf.Max((int)this.tickCount, 1)));
            
            // The tick effect is optional; when no definition is assigned, the shield receives
            // null.
            ISpellEffect tickEffect = null;
            if (this.tickEffect != null)
            {
                tickEffect = this.tickEffect.GetEffect();
            }
            ActiveShieldSpellEffect activeSpell = new ActiveShieldSpellEffect( tickEffect, durationInTicks, tickIntervallInTicks );
            activeSpell.BlockPowerMode = this.blockPowerMode;
            activeSpell.ExecuteLastTick = this.executeLastTick;
            // Incoming damage goes through a composite of a source-type filter limited to spell
            // damage and a blockable-damage filter.
            activeSpell.DamageFilter = new CompositeDamageFilter( 
                new SourceTypeDamageFilter(new[] { EDamageSourceTypes.Spell }),
                new BlockableDamageFilter()
            );

            // Cloned once so the spawner below and every despawner in the time-out and destroy
            // sequences hold the same visualizer instance.
            PrefabVisualizer activeVisuals = this.visualizer.Clone();
            // The same stop instance goes to the active AudioSpellEffect and to the front of the
            // destroy sequence.
            StopAudioSpellEffect stopActiveSpellAudioEffect = new StopAudioSpellEffect();
            
            activeSpell.BlockEffect = new AudioSpellEffect( this.blockedAudio );
            activeSpell.BlockVisualizer = this.shieldBlockVisualizer;

            // The default time-out plays the destroyed sound and removes the active visuals; it is
            // replaced below when a destroyed visualizer is set.
            activeSpell.TimeOutEffect = new SpellEffectSequence(
                new AudioSpellEffect( this.destroyedAudio ),
                new VisualsDespawnerSpellEffect( activeVisuals )
            );
            // With a destroyed visualizer, the time-out keeps the same two steps and adds a spawn
            // of a fresh clone of that visualizer at the end.
            if ( this.destroyedVisualizer != null )
            {
                List<ISpellEffect> destroyedVisualsSequence = new List<ISpellEffect>();
                destroyedVisualsSequence.Add( new AudioSpellEffect( this.destroyedAudio ) );
                destroyedVisualsSequence.Add( new VisualsDespawnerSpellEffect( activeVisuals ) );
                destroyedVisualsSequence.Add( new VisualsSpawnerSpellEffect( this.destroyedVisualizer.Clone() ) );
                activeSpell.TimeOutEffect = new SpellEffectSequence( destroyedVisualsSequence );
            }


            // Unlike the time-out sequence, this one first runs the shared stop effect for the
            // active audio.
            activeSpell.DestroyEffect = new SpellEffectSequence(
                stopActiveSpellAudioEffect,
                new AudioSpellEffect( this.destroyedAudio ),
                new VisualsDespawnerSpellEffect( activeVisuals )
            );


            // The same extension as for the time-out, keeping the stop step first; each sequence
            // gets its own clone of the destroyed visualizer.
            if (this.destroyedVisualizer != null)
            {
                List<ISpellEffect> destroyedVisualsSequence = new List<ISpellEffect>();
                destroyedVisualsSequence.Add( stopActiveSpellAudioEffect );
                destroyedVisualsSequence.Add( new AudioSpellEffect( this.destroyedAudio ) );
                destroyedVisualsSequence.Add( new VisualsDespawnerSpellEffect( activeVisuals ) );
                destroyedVisualsSequence.Add( new VisualsSpawnerSpellEffect( this.destroyedVisualizer.Clone() ) );
                activeSpell.DestroyEffect = new SpellEffectSequence( destroyedVisualsSequence );
            }


            // The params constructor leaves AbortOnFailure false, so the trailing despawner runs
            // after the shield finishes, whatever its result.
            ISpellEffect activeEffect = new SpellEffectSequence(
                new VisualsSpawnerSpellEffect( activeVisuals ),
                new AudioSpellEffect( this.activeAudio, stopActiveSpellAudioEffect )
                {
                    /// <summary>
                    /// Scriptable objects are asset and only a single instance is created.
                    /// There is one place (ActiveSpellEffect) we do have to stop the sound in the middle, but only depedending on specific behaviours.
                    /// So we could forget to stop  the sound.
                    /// To fix this specific one time forget issue we can use this flag, which is more like a fallback if nothing else is possible
                    /// </summary>
                    KillAlways = true
                },
                activeSpell,
                new VisualsDespawnerSpellEffect( activeVisuals )
            );

            return activeEffect;
        }//END GetEffect
    }
}
