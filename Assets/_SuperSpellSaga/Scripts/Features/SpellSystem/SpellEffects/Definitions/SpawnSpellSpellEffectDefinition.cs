/*
 * Spawns one fixed spell through source at GridCoordinates.Undefined, adjusted by levelDelta,
 * wrapped in a SpellEffectSequence.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
  [CreateAssetMenu(fileName = "SpellEffect_SpawnSpell", menuName = "SuperSpellSaga/Spells/Effects/Spawn spell", order = 83)]
  public class SpawnSpellSpellEffectDefinition : ASpellEffectDefinition
  {
    [SerializeField] private ESpawnSources     source = ESpawnSources.Effect;
    [SerializeField] private SpellDefinition   spell;
    /// <summary>
    /// Defaults to 0 for new assets.
    /// </summary>
    [SerializeField] private ObscuredInt       levelDelta  = 0;

    public override ISpellEffect GetEffect()
    {
      // The fourth argument here is the integer levelDelta, unlike the bool that
      // ReplaceSpellSpellEffectDefinition passes to the same effect type.
      return new SpellEffectSequence(
        new SpawnSpellSpellEffect(spell, source, GridCoordinates.Undefined, levelDelta)
      );
    }
  }
}
