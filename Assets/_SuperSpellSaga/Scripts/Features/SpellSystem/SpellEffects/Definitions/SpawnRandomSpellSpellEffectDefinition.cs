/*
 * Builds a spell-spawn effect whose candidates come from SpellDatabaseService, filtered by the
 * explicit spell list, trees, mana, categories and meta information. The database is queried in
 * GetEffect, so the pool reflects the database at build time, not asset load. The spawn has no
 * fixed coordinate.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
  [CreateAssetMenu(fileName = "SpellEffect_SpawnRandomSpell", menuName = "SuperSpellSaga/Spells/Effects/Spawn random spell", order = 83)]
  public class SpawnRandomSpellSpellEffectDefinition : ASpellEffectDefinition
  {
    [SerializeField] private ESpawnSources          source = ESpawnSources.Effect;
    /// <summary>
    /// An explicit list handed to the database filter alongside the other filters; how it combines
    /// with them is up to GetFilteredSpellList.
    /// </summary>
    [SerializeField] private SpellDefinition[]      spells;
    [SerializeField] private SpellTreeDefinition[]  spellTree;
    [SerializeField] private ManaDefinition         manaFilter;
    [SerializeField] private SpellCategoryDefinition[] categoryFilter;
    [SerializeField] private EEffectMetaInformation[]  metaFilter;

    public override ISpellEffect GetEffect()
    {
      var spellDatabaseService = GlobalContext.GetService<SpellDatabaseService>();
      var possibleSpells = spellDatabaseService.GetFilteredSpellList(
        spells, 
        spellTree,
        manaFilter,
        categoryFilter,
        metaFilter
      );
      
      // The last argument is true only when more than one candidate remains. For example, one
      // matching spell gives false and three give true.
      return new SpawnSpellSpellEffect(possibleSpells.ToArray(), source, GridCoordinates.Undefined, possibleSpells.Count > 1);
    }
  }
}
