using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Models
{
    /// <summary>
    /// View state of one grid shared by its entry visualizers: the spells that have already been
    /// shown on this grid.
    /// </summary>
    public class GridVisualizationModel
    {
        public readonly HashSet<SpellDefinition> SpawnedSpells = new HashSet<SpellDefinition>();
    }
}
