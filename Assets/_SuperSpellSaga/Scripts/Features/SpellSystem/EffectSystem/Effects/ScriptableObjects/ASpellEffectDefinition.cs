/*
 * Base for ScriptableObject assets that turn their configured settings into a runnable
 * ISpellEffect through GetEffect.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
    public abstract class ASpellEffectDefinition : ScriptableObject
    {
        public abstract ISpellEffect GetEffect();
    }
}
