/*
 * Builds the match scene's context. Before installation it checks the global match configuration
 * model; if nothing has configured a match, it configures a bot match from a serialized fallback
 * game mode, with the local user as the only participant. It supplies the config entries that the
 * context installs for the match features. Once installation is done it switches the global game
 * state to Match and dispatches SetupMatchSignal.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Config;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.Config;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Config;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Config;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Configs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.SpectatorFeature;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Config;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Replays;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Config;
using Assets._SuperSpellSaga.Scripts.Features.Tooltips.Config;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets._SuperSpellSaga.Scripts.Game.Match.Signals;
using Assets._SuperSpellSaga.Scripts.GameContexts;
using Assets._SuperSpellSaga.Scripts.Network;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

using Logger = Galbezo.Scripts.Logger.LogManager;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem
{
    public class MatchContextComponent : SuperSpellSagaGameContext
    {
        //CONFIGS
        [SerializeField]
        private SpellSystemConfig spellSystemConfig;

        /// <summary>
        /// This is used only when the match configuration model reports IsConfigured as false, and
        /// its Name is also written to the log in that case.
        /// </summary>
        [SerializeField]
        private AGameModeDefinition fallbackGameMode;

        /// <summary>
        /// This field, spellSystemConfig and cameraConfig are assigned in the inspector and yielded
        /// from GetConfigs as the same instances, unlike the entries created there with new.
        /// </summary>
        [SerializeField]
        private MatchArenaConfig arenaConfig;

        [SerializeField]
        private MatchCameraConfig cameraConfig;

        protected override void OnBeforeInstallContext()
        {
            // Base setup runs first, before the configuration check.
            base.OnBeforeInstallContext();

            var matchConfigModel = GlobalContext.GetModel<MatchConfiguration.IMatchConfigurationModel>();
            if (!matchConfigModel.IsConfigured)
            {
                Debug.Log("[Match Context] Match not configured. Fallback to game mode: " + fallbackGameMode.Name);

                var user = GlobalContext.GetModel<IGameState>().User;
                // Converts the current user's profile into match player data, using the game
                // database model's Database for the conversion.
                var matchPlayerData = NetworkParser.PlayerProfileToMatchPlayerProfile(user, GlobalContext.GetModel<Common.Services.GameDatabaseModel>().Database);
                // The local player is the only entry, stored under key 1, and
                // CreateMatchParticipants receives it together with the BotMatch match type.
                var playerDatas = new System.Collections.Generic.Dictionary<int, MatchPlayerData> { { 1, matchPlayerData } };
                var participants = fallbackGameMode.MatchParticipantCreator.CreateMatchParticipants(playerDatas, MatchConfiguration.GameModes.EMatchTypes.BotMatch);
                // Passes the fallback mode and the created participants to the listeners of
                // ConfigureMatchSignal.
                GlobalContext.GetSignal<ConfigureMatchSignal>().Dispatch(fallbackGameMode, participants);
            }
        }

        protected override System.Collections.Generic.IEnumerable<IConfigEntry> GetConfigs()
        {
            // GetConfigs is an iterator, so each enumeration creates fresh instances of the
            // configs built with new, in the order they are yielded here.
            yield return new MatchConfig();
            yield return new GridSystemConfig();
            yield return new PlayerSystemConfig();
            yield return spellSystemConfig;
            yield return arenaConfig;
            yield return cameraConfig;
            yield return new BotConfig();
            yield return new MatchInputConfig();
            yield return new MatchTutorialConfig();
            yield return new ManaSystemConfig();
            yield return new MatchEmotesConfig();
            yield return new TooltipsConfig();
            yield return new MatchReplayConfig();
            yield return new MatchObserverConfig();
        }

        protected override void OnContextInstalled()
        {
            // The game state update is dispatched before the setup request.
            GlobalContext.GetSignal<UpdateGameStateSignal>().Dispatch(EGameStates.Match);
            GlobalContext.GetSignal<SetupMatchSignal>().Dispatch();
        }
    }
}
