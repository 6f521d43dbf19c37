/*
 * Spawns a prefab visual for the cast and finishes with success at once; a null visualizer skips
 * the spawn but still succeeds.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl
{
    public class VisualsSpawnerSpellEffect : ASpellEffect
    {
        protected readonly PrefabVisualizer visualizer = null;


        public VisualsSpawnerSpellEffect(PrefabVisualizer visualizer)
        {
            this.visualizer = visualizer;
        }
        
        public override void Execute( SpellCastVO castVo )
        {
            if ( this.visualizer != null )
            {
                this.visualizer.Instantiate( castVo );
            }
            FinishExecution( DefaultSpellEffectResult.Success );
        }

        public override ISpellEffect Clone()
        {
            // The copy holds the same visualizer instance rather than a clone of it.
            return new VisualsSpawnerSpellEffect(visualizer);
        }
    }
}
