/*
 * Builds a HealLastDamageTakenSpellEffect with an optional heal cap, where -1 is the value passed
 * when no cap is set.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_ HealLastDamageTaken", menuName = "SuperSpellSaga/Spells/Effects/Heal/Last Damage Taken", order = 76)]
    public class HealLastDamageTakenSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ObscuredInt maxHeal = -1;

        public override ISpellEffect GetEffect()
        {
            // Any value below -1 is replaced by -1. For example, -5 and the default -1 both reach
            // the effect as -1, while 0 or more is passed unchanged.
            if (maxHeal > -1)
            {
                return new HealLastDamageTakenSpellEffect(maxHeal);
            }

            return new HealLastDamageTakenSpellEffect(-1);
        }
    }
}
