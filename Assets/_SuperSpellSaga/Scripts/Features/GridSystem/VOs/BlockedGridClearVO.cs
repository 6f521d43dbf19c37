/*
 * Pairs a player with the grid entries cleared from their blocked grid; readonly fixes only the
 * list reference, so changes the owner makes to the list stay visible.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs
{
    public class BlockedGridClearVO
    {
        public readonly SuperSpellPlayer Player;
        public readonly List<IGridEntry> GridEntries;

        public BlockedGridClearVO(SuperSpellPlayer player, List<IGridEntry> gridEntries)
        {
            Player = player;
            GridEntries = gridEntries;
        }
    }
}
