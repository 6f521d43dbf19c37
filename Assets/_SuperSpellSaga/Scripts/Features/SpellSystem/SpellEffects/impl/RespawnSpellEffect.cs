/*
 * Depends on the destroy effect it holds having run before it and having left a
 * DestroyEntriesSpellEffectResult. For each destroyed entry it builds one RespawnEntrySpellEffect
 * that reuses the entry's attachment and runs them all as a SpellEffectSequence. The sequence's
 * own result becomes this effect's result, so the effect finishes only when the last respawn has
 * finished.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Spawns again, on the grids of the players the selector picks, every entry the given destroy
    /// effect destroyed in its last run. Fails when that run destroyed nothing.
    /// </summary>
    public class RespawnSpellEffect : ASpellEffect
    {
        private readonly DestroyGridEntriesSpellEffect destroyEffect;
        private readonly ISpellTargetSelector targetSelector;

        public RespawnSpellEffect(DestroyGridEntriesSpellEffect destroyEffect, ISpellTargetSelector targetSelector)
        {
            this.destroyEffect = destroyEffect;
            this.targetSelector = targetSelector;
        }

        public override void Execute(SpellCastVO castVo)
        {
            DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult result =
                destroyEffect.Result as DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult;

            // A missing result (the destroy effect has not run yet, or produced another result
            // type) counts the same as an unsuccessful destroy.
            if (result == null || !result.WasSuccessfull)
            {
                FinishExecution(DefaultSpellEffectResult.Failure);
                return;
            }

            List<ISpellEffect> respawns = new List<ISpellEffect>();
            foreach (DestroyedGridEntryVo destroyedEntry in result.DestroyeGridEntries)
            {
                // Undefined coordinates are passed, so no cell is set for the respawn here.
                respawns.Add(new RespawnEntrySpellEffect(targetSelector, GridCoordinates.Undefined, destroyedEntry.Attachment));
            }

            SpellEffectSequence sequence = new SpellEffectSequence(respawns);
            // Registered before Execute so that a sequence which finishes synchronously still ends
            // this effect.
            sequence.ExecutionFinishedSignal.AddListenerOnce(FinishExecution);
            sequence.Execute(castVo);
        }

        public override ISpellEffect Clone()
        {
            // The clone keeps the same destroy effect reference, so it reads that instance's
            // result.
            return new RespawnSpellEffect(destroyEffect, targetSelector);
        }
    }
}
