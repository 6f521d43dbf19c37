/*
 * On click, shares the replay currently being shown. It reads the configured game mode as a
 * ReplayGameMode and the local player's profile from the global context. It then passes the
 * player's name, tag and the replay id to the sharing service. The button listener is added in
 * Awake and removed in OnDestroy.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.View {
    public class ShareReplayButton : MonoBehaviour {
        [SerializeField] private BaseButton button;
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ShareReplayButton));
        
        private void Awake() {
            button.AddListener(OnShareReplay);
        }

        protected void OnDestroy() {
            button.RemoveListener(OnShareReplay);
        }

        private void OnShareReplay() {

            // The hard cast requires the configured mode to be a ReplayGameMode; any other mode
            // throws InvalidCastException here.
            var replayGameMode = (ReplayGameMode) GlobalContext.GetModel<IMatchConfigurationModel>().GameMode;

            SuperSpellPlayer player = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
            GlobalContext.Services.Get<SharingService>().ShareReplay(player.PlayerProfile.PlayerName, player.PlayerProfile.PlayerTag, replayGameMode.Replay.Id);
        }
    }
}
