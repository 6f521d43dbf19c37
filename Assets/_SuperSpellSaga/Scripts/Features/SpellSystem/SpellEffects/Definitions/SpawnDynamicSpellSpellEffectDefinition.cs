/*
 * Stores a spawn source and a cast parameter and forwards both to SpawnDynamicSpellSpellEffect.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
  [CreateAssetMenu(fileName = "SpellEffect_SpawnDynamic", menuName = "SuperSpellSaga/Spells/Effects/Spawn dynamic spell", order = 83)]
  public class SpawnDynamicSpellSpellEffectDefinition : ASpellEffectDefinition
  {
    [SerializeField] private ESpawnSources source;

    /// <summary>
    /// No spell is stored here; the only input to the spell choice is this parameter, handled by
    /// SpawnDynamicSpellSpellEffect.
    /// </summary>
    [SerializeField] private ESpellCastParameters parameter;

    public override ISpellEffect GetEffect()
    {
      return new SpawnDynamicSpellSpellEffect(source, parameter);
    }
  }
}
