/*
 * Extends the remove-mana definition so that the destruction's result drives a spell level-up. The
 * base class still builds the random, filtered mana destruction. This class only overrides the
 * follow-up hook, turning the result into a sequence of an optional delay, a level-up using the
 * inherited mana type, and a closing empty effect.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_LevelUpForMana", menuName = "SuperSpellSaga/Spells/Effects/Level Up For Mana", order = 65)]
    public class LevelUpSpellsForManaSpellEffectDefinition : DestroyManaSpellEffectDefinition
    {
        /// <summary>
        /// Passed to the level-up effect as its cap argument. Defaults to 1.
        /// </summary>
        [SerializeField]
        private ObscuredInt levelCap = 1;
        /// <summary>
        /// A DelaySpellEffect is added only when this is above 0.
        /// </summary>
        [SerializeField]
        private ObscuredInt delay = 0;

        protected override ISpellEffect CreateFollowupEffect(ISpellEffectResult arg)
        {
            // The sequence is built from an iterator, so the result is inspected when the sequence
            // enumerates it, not when this method returns.
            return new SpellEffectSequence(GetEffectSequence(arg));
        }

        private IEnumerable<ISpellEffect> GetEffectSequence(ISpellEffectResult arg)
        {
            DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult res = arg as DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult;

            // A result of another type, or an unsuccessful one, skips straight to the closing
            // empty effect.
            if (res != null && res.WasSuccessfull)
            {
                // One level-up per destroyed entry. For example, destroying 3 mana entries passes
                // 3 to LevelUpSpellSpellEffect along with levelCap.
                int levelUpCount = res.DestroyeGridEntries.Count;

                if (levelUpCount > 0)
                {
                    // The delay, when present, comes before the level-up in the sequence.
                    if (delay > 0)
                    {
                        yield return new DelaySpellEffect(delay);
                    }

                    yield return new LevelUpSpellSpellEffect(levelUpCount, levelCap, manaType, EDestructionSources.Effect);
                }
            }

            // Always yielded, so the sequence is never empty, even when nothing was destroyed.
            yield return new EmptySpellEffect();
        }
    }
}
