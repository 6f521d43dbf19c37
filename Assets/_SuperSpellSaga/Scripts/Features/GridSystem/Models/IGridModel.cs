/*
 * Model holding a grid per player, all grids as a sequence, and a settable grid projector.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using GameUtilities.Communication.Models.api;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models
{
    public interface IGridModel : IModel
    {
        MatchGridProjector GridProjector { get; set; }
        IGameGrid GetGrid(SuperSpellPlayer player);
        IEnumerable<IGameGrid> Grids { get; }
    }
}
