/*
 * Grid of GridEntry cells that also records which SuperSpellPlayer it belongs to; width and height
 * go straight to GenericGrid, and Owner is set only in the constructor.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models
{
    public class GameGrid : GenericGrid<GridEntry>, IGameGrid
    {
        #region Public Properties

        public SuperSpellPlayer Owner { get; private set; }

        #endregion

        #region Constructor

        public GameGrid(SuperSpellPlayer owner, int width, int height) : base(width, height)
        {
            Owner = owner;
        }

        #endregion
    }
}
