/*
 * Registers a PlayerLevelService built from the leveling settings of the current game mode.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Config
{
    public class PlayerSystemConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            // The match configuration model is read at bind time, so it must already be registered
            // and hold a game mode.
            binder.BindService(new PlayerLevelService(GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.LevelingConfig));
        }
    }
}
