/*
 * Token stealing built on ADestroyEntriesSpellEffectDefinition: after a successful destroy, each
 * destroyed token is respawned for the caster from its own token definition. A failed destroy
 * gives an EmptySpellEffect, and the follow-up sequence is produced lazily by an iterator.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_Steal", menuName = "SuperSpellSaga/Spells/Effects/Steal", order = 83)]
    public class StealSpellEffectDefinition : ADestroyEntriesSpellEffectDefinition
    {
        protected override ISpellEffect GetFollowupSpellEffect(DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult result)
        {
            // The result is dereferenced without a check, so the base must pass a non-null result.
            if (result.WasSuccessfull)
            {
                return new SpellEffectSequence(GetEffects(result));
            }

            return new EmptySpellEffect();
        }

        private IEnumerable<ISpellEffect> GetEffects(DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult result)
        {
            foreach (var destroyedEntry in result.DestroyeGridEntries)
            {
                // The target change is yielded again for every token, so two stolen tokens give
                // four effects: target, spawn, target, spawn.
                if (destroyedEntry.Attachment is TokenEntryAttachment)
                {
                    var token = destroyedEntry.Attachment as TokenEntryAttachment;

                    yield return new ChangeTargetSpellEffect(new CasterTargetSelector());
                    // One token per destroyed entry, from the Effect spawn source and with no
                    // coordinate given.
                    yield return new SpawnTokenSpellEffect(GridSystem.Helpers.ESpawnSources.Effect, token.Definition, 1, GridCoordinates.Undefined);
                }
                else
                {
                    // Non-token attachments are only logged and add no effect to the sequence.
                    Debug.LogError("StealSpellEffectDefinition: UNSUPPORTED TYPE");
                }
            }
        }
    }
}
