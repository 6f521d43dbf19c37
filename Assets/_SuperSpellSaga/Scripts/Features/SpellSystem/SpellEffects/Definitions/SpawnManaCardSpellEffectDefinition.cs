/*
 * Spawns count mana cards drawn from manaDefinitions through spawnSource. The spawn effect is
 * wrapped in a SpellEffectSequence, and no coordinates are given here.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
  [CreateAssetMenu(fileName = "SpellEffect_SpawnMana", menuName = "SuperSpellSaga/Spells/Effects/Spawn mana", order = 83)]
  public class SpawnManaCardSpellEffectDefinition : ASpellEffectDefinition
  {
    [SerializeField] private ManaDefinition[] manaDefinitions;
    
    /// <summary>
    /// Passed unchanged to SpawnManaCardSpellEffect.
    /// </summary>
    [SerializeField] private ObscuredInt count;

    [SerializeField] private ESpawnSources spawnSource;

    public override ISpellEffect GetEffect()
    {
      // The single spawn effect is wrapped in a SpellEffectSequence rather than returned on its
      // own.
      return new SpellEffectSequence(
        new SpawnManaCardSpellEffect(manaDefinitions, count, spawnSource)
      );
    }
  }
}
