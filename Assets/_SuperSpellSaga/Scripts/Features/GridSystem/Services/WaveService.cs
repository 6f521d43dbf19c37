using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services
{
    /// <summary>
    /// Service over the card wave state of the players' grids.
    /// </summary>
    public class WaveService : IService
    {
        private readonly GridWaveModel waveModel;

        public WaveService(GridWaveModel waveModel)
        {
            this.waveModel = waveModel;
        }
    }
}
