/*
 * Builds a game grid for an owning player and, through a separate call, a card wave provider for a
 * player.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Controllers;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Entities
{
    public interface IGridCreator
    {
        GameGrid CreateGrid(SuperSpellPlayer owner);

        ICardWaveProvider CreateWaveProvider(SuperSpellPlayer player);
    }
}
