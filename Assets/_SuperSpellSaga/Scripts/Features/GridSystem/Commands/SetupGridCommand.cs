/*
 * For every player, asks the setup VO's GridCreator for a grid and a wave provider. It stores the
 * grid in the shared grid model and fills that player's wave data, including the card count from
 * the VO. The same count is kept as the wave model's default. The config runs it when
 * SetupGridSignal fires.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ammo.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands
{
    public class SetupGridCommand : ICommand<GridSetupVO>
    {
        private readonly GridModel model;
        private readonly GridWaveModel waveModel;
        
        public SetupGridCommand(GridModel model, GridWaveModel waveModel)
        {
            this.model = model;
            this.waveModel = waveModel;
        }

        public void Execute(GridSetupVO vo)
        {
            foreach (var player in GlobalContext.GetModel<IPlayerModel>().GetPlayers())
            {
                // Grids is filled per player here, and the gravity and blocked-grid commands
                // iterate these entries later.
                model.Grids.Add(player, vo.GridCreator.CreateGrid(player));
                GridWavePlayerData waveData = waveModel.GetPlayerData(player);
                waveData.WaveProvider = vo.GridCreator.CreateWaveProvider(player);
                waveData.WaveCardCount = vo.WaveCardCount;
            }
            // The default is set once after the loop and takes the same value each player just
            // received.
            waveModel.DefaultWaveCardCount = vo.WaveCardCount;
        }
    }
}
