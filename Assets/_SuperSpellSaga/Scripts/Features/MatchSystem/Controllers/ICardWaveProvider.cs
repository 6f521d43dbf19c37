/*
 * Maps a grid wave description to the sequence of grid entry spawn descriptions for that wave.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Controllers
{
    public interface ICardWaveProvider
    {
        IEnumerable<GridEntrySpawnVO> GetWaveCards(GridWaveVO waveVo);
    }
}
