/*
 * Finishes at once with success after telling its visualizer, if it has one, to despawn. A null
 * visualizer still gives success.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl
{
    /// <summary>
    /// Removes the visuals that the spawner with the same visualizer put up, and finishes at once
    /// with success.
    /// </summary>
    public class VisualsDespawnerSpellEffect : ASpellEffect
    {
        private readonly PrefabVisualizer visualizer;

        public VisualsDespawnerSpellEffect(PrefabVisualizer visualizer)
        {
            this.visualizer = visualizer;
        }

        public override void Execute(SpellCastVO castVo)
        {
            if (visualizer != null)
            {
                visualizer.Despawn();
            }
            FinishExecution(DefaultSpellEffectResult.Success);
        }

        public override ISpellEffect Clone()
        {
            // The clone keeps the same visualizer instance, so despawning through any clone
            // removes the same visuals.
            return new VisualsDespawnerSpellEffect(visualizer);
        }
    }
}
