/*
 * A game context whose only config entry is the serialized MatchmakingConfig. GetConfigs hands it
 * to the base context, which binds the matchmaking service; an unassigned field yields null.
 */
using Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Config;
using Assets._SuperSpellSaga.Scripts.GameContexts;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Registries.api;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Context
{
    public class MatchmakingContextComponent : SuperSpellSagaGameContext
    {
        [SerializeField]
        private MatchmakingConfig matchmakingConfig;

        protected override IEnumerable<IConfigEntry> GetConfigs()
        {
            yield return matchmakingConfig;
        }
    }
}
