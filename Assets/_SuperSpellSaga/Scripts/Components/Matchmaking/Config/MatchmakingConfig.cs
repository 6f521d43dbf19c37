/*
 * Registers a newly created MatchmakingService with whatever binder is passed to Bind.
 */
using Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Services;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using System;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Config
{
    [Serializable]
    public class MatchmakingConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            // Each Bind call constructs a separate MatchmakingService instance rather than reusing
            // one.
            binder.BindService<MatchmakingService>(new MatchmakingService());
        }
    }
}
