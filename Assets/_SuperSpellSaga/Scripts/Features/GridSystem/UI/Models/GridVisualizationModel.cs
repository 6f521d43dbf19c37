using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Models
{
    /// <summary>
    /// View state of one grid shared by its entry visualizers: the spells that have already been
    /// shown on this grid, and the cells the visuals occupy (one visual per cell at a time).
    /// </summary>
    public class GridVisualizationModel
    {
        public readonly HashSet<SpellDefinition> SpawnedSpells = new HashSet<SpellDefinition>();

        public readonly GridSlotProvider SlotProvider = new GridSlotProvider();
    }
}
