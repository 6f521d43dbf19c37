/*
 * Builds a cast-modifying effect whose callback rewrites the power of every cast on the casting
 * spell entity. Each cast's new power is its old power times the multiplier, plus a flat bonus
 * scaled by spell level and optionally by spell length. The same value is then written to every
 * target of that cast.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_ModifyCastPower", menuName = "SuperSpellSaga/Spells/Effects/Modify cast power", order = 77)]
    public class ModifyCastPowerSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private int multiplier = 1;
        [SerializeField]
        private int flatIncrease;
        [SerializeField]
        private bool multiplyBySpellLength = false;

        public override ISpellEffect GetEffect()
        {
            // The method is passed as a callback. Nothing is computed until the effect invokes it
            // with a cast.
            return new ModifyCastSpellEffect(ManipulateCast);
        }

        private void ManipulateCast(Features.SpellSystem.VOs.SpellCastVO cast)
        {
            // Computed once from the triggering cast's level and reused for every cast of the
            // spell entity.
            int totalFlatIncrease = SpellDefinition.GetCalculatedPower(cast.SpellLevel, flatIncrease);

            foreach (Features.SpellSystem.VOs.SpellCastVO c in cast.SpellEntity.CastVos)
            {
                int flatIncreaseToUse = totalFlatIncrease;

                if (multiplyBySpellLength)
                {
                    // Spell length comes from the triggering cast, not from c. For example, a
                    // scaled bonus of 4 and length 3 give 12.
                    flatIncreaseToUse *= cast.SpellLength;
                }

                // For example, old power 10, multiplier 2 and a bonus of 12 give 32. A multiplier
                // of 0 drops the old power entirely.
                int newPower = flatIncreaseToUse + (c.CastPower.Power * multiplier);
                c.CastPower.Power = newPower;

                foreach (Features.SpellSystem.VOs.SpellCastTargetVO target in c.Targets)
                {
                    // Targets receive the cast's new power directly, so any earlier per-target
                    // value is replaced instead of scaled.
                    target.Power = newPower;
                }
            }
        }
    }
}
