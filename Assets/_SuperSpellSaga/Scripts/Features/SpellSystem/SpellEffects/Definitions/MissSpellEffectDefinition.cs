using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    /// <summary>
    /// Builds an effect that produces a miss outcome, listed in the menu under text effects.
    /// </summary>
    [CreateAssetMenu(fileName = "SpellEffect_Missed", menuName = "SuperSpellSaga/Spells/Effects/Text/Miss", order = 77)]
    public class MissSpellEffectDefinition : ASpellEffectDefinition
    {
        public override ISpellEffect GetEffect()
        {
            return new MissedSpellEffect();
        }
    }
}
