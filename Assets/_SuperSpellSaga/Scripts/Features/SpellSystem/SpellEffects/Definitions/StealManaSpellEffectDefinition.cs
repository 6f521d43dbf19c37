/*
 * Mana stealing built on the destroy-mana definition: once the destroy step reports success, the
 * destroyed entries are turned into new mana cards for the caster. The follow-up is a
 * SpellEffectSequence fed by a lazy iterator, so the destroyed list is only read when the sequence
 * enumerates it.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_Steal", menuName = "SuperSpellSaga/Spells/Effects/Steal Mana", order = 83)]
    public class StealManaSpellEffectDefinition : DestroyManaSpellEffectDefinition
    {
          protected override ISpellEffect CreateFollowupEffect(ISpellEffectResult arg)
        {
            // A missing result, a result of another type or a failed destroy all yield an
            // EmptySpellEffect rather than null.
            var result = arg as DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult;
            if (result != null && result.WasSuccessfull)
            {
                return new SpellEffectSequence(GetSpawnEffect(result));
            }

            return new EmptySpellEffect();
        }

        private IEnumerable<ISpellEffect> GetSpawnEffect(DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult result)
        {
            // Yielded before any spawn effect, so the spawns that follow come after the switch to
            // the caster target.
            yield return new ChangeTargetSpellEffect(new CasterTargetSelector());

            foreach (var destroyedEntry in result.DestroyeGridEntries)
            {
                // Entries without a mana attachment are skipped; for example, three destroyed
                // entries of which two carry mana give one target change plus two single-card
                // spawns.
                var mana = destroyedEntry.Attachment as Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.ManaEntryAttachment;
                if (mana != null)
                {
                    yield return new SpawnManaCardSpellEffect(new[] {mana.ManaType}, 1);
                }
            }
        }
   }
}
