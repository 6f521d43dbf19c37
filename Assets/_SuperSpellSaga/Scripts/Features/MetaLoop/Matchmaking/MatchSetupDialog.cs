/*
 * Dialog for starting matches by hand. It lists the arenas and the non-NPC heroes as clickable
 * cells and remembers the selection. It offers four ways in: create or join a PvP room through a
 * ManualMatchmakingController, a local bot match with a chosen elo, hero and arena, or the current
 * area's boss fight. Every path ends in LoadMatch, which dispatches a fixed match id and then the
 * load signal. Room matchmaking shows an overlay and a timer until it finishes or aborts.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking
{
    public class MatchSetupDialog : ADialog
    {
        /// <summary>
        /// One selectable arena. DefinitionPath is handed to PathArenaProvider when a bot match
        /// starts.
        /// </summary>
        [Serializable]
        public class ArenaEntry
        {
            public string ArenaName;
            public int ArenaIndex;
            public string DefinitionPath;
        }

        [SerializeField]
        private ArenaEntry[] arenas;

        [SerializeField]
        private BotGameModeDefinition botGameMode;

        [SerializeField]
        private ArenaCellRenderer arenaCellPrefab;

        [SerializeField]
        private Transform arenaList;

        [SerializeField]
        private PvPGameModeDefinition pvpGameMode;

        /// <summary>
        /// Set by the room actions; RequestClose uses it to abort a search that is still running.
        /// </summary>
        private ManualMatchmakingController currentMatchmakingController;

        [SerializeField]
        private TimerWidget timer;

        [SerializeField]
        private Transform heroList;

        [SerializeField]
        private SimpleTextCell heroCellPrefab;

        [SerializeField]
        private TMP_InputField eloInputField;

        [SerializeField]
        private TextMeshProUGUI heroEloTxt;

        [SerializeField]
        private GameObject matchmakingOverlay;

        private CharacterDefinition selectedHero;

        private ArenaEntry selectedArena;

        protected override void OnOpen()
        {
            base.OnOpen();

            matchmakingOverlay.SetActive(false);

            User user = GlobalContext.GetModel<IGameState>().User;
            // The active hero's elo is cast to int for display. It is also prefilled into the
            // input field as the default bot elo.
            heroEloTxt.SetLocalizedText(new LocalizedNumber((int)user.HeroStorage.ActiveHero.Elo, false));
            eloInputField.text = user.HeroStorage.ActiveHero.Elo.ToString();
        }

        public override void RequestClose()
        {
            base.RequestClose();

            if (currentMatchmakingController != null)
            {
                // Closing the dialog while a room search runs aborts it as a user cancel.
                currentMatchmakingController.AbortMatchmaking(EMatchmakingAbortedReason.UserCancelRequested);
            }
        }

        public void UserActionCreateRoom()
        {
            currentMatchmakingController = new ManualMatchmakingController(pvpGameMode, new FriendMatchParticipantCreator());

            // MASTER creates the room. UserActionJoinRoom does the same steps but takes the CLIENT
            // role.
            currentMatchmakingController.SelectedRole = ASSHMatchmakingController.Role.MASTER;

            currentMatchmakingController.StartMatchmaking(OnMatchmakingFinished, OnMatchmakingAborted, null);

            OnMatchMakingStarted();
        }

        public void UserActionJoinRoom()
        {
            currentMatchmakingController = new ManualMatchmakingController(pvpGameMode, new FriendMatchParticipantCreator());

            currentMatchmakingController.SelectedRole = ASSHMatchmakingController.Role.CLIENT;

            currentMatchmakingController.StartMatchmaking(OnMatchmakingFinished, OnMatchmakingAborted, null);

            OnMatchMakingStarted();
        }

        public void UserActionBotGame()
        {
            // int.Parse throws if the field is empty or not a number. InitializeView limits the
            // field to integers, but it can still be empty. This action relies on InitializeView
            // having set selectedHero and selectedArena.
            CheatGameMode cheatGameMode = new CheatGameMode(botGameMode, int.Parse(eloInputField.text), selectedHero,
                new PathArenaProvider(selectedArena.DefinitionPath));

            MatchPlayerData playerData = NetworkParser.PlayerProfileToMatchPlayerProfile(GlobalContext.GetModel<IGameState>().User,
                GlobalContext.GetModel<GameDatabaseModel>().Database);

            // Only the local player is passed in, under key 1, with match type BotMatch.
            List<IMatchParticipant> participants = cheatGameMode.MatchParticipantCreator.CreateMatchParticipants(new Dictionary<int, MatchPlayerData>() {
                {1, playerData}
            }, EMatchTypes.BotMatch);

            LoadMatch(cheatGameMode, participants);
        }

        private void LoadMatch(IGameMode gameMode, List<IMatchParticipant> matchParticipants)
        {
            // The match id is dispatched first, ahead of the load request.
            GlobalContext.GetSignal<SetMatchIdSignal>().Dispatch("cheatedFight-Id");

            var loadParameters = new MatchLoadParameters(gameMode, matchParticipants)
            {
                LoadingDelay = 0.5f
            };
            
            GlobalContext.GetSignal<LoadMatchSignal>().Dispatch(loadParameters);
        }

        public void UserActionFightAreaBoss()
        {
            User user = GlobalContext.GetModel<IGameState>().User;

            // AreaDefinitionId must have a value, because .Value is read without a check.
            AreaDefinition currentArea = GlobalContext.GetModel<GameDatabaseModel>().Database.GetAreaDefinition(user.AreaDefinitionId.Value);

            // Only a success callback is passed; the abort and third arguments are null. The
            // resulting participants go straight to LoadMatch with the boss game mode, and no
            // overlay or timer is shown.
            currentArea.AreaBossGameMode.MatchmakingController.StartMatchmaking((list) =>
            {
                LoadMatch(currentArea.AreaBossGameMode, list);
            }, null, null);
        }

        private void OnMatchMakingStarted()
        {
            matchmakingOverlay.SetActive(true);

            timer.StartTimer();
        }

        protected override void InitializeView()
        {
            base.InitializeView();

            // Defaults to the first arena, so the arenas array must not be empty.
            selectedArena = arenas[0];

            for (int i = 0, length = arenas.Length; i < length; i++)
            {
                var arena = arenas[i];
                ArenaCellRenderer newCell = Instantiate(arenaCellPrefab, arenaList, false);
                newCell.SetCellData(arena);
                // arena is declared inside the loop, so each click closure captures its own entry.
                newCell.ClickCallback = () => OnArenaSelected(arena);
            }

            foreach (CharacterDefinition hero in GlobalContext.GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacters())
            {
                if (hero.IsNpc)
                {
                    continue;
                }

                // Each non-NPC hero overwrites this, so the default selection is the last playable
                // hero in database order.
                selectedHero = hero;
                SimpleTextCell newCell = Instantiate(heroCellPrefab, heroList, false);

                // Dev characters show their name as it is; for other heroes the name is used as a
                // localization key.
                if (hero.IsDevCharacter)
                {
                    newCell.SetText(new FixedLocalizedText(hero.Details.CharacterName));
                }
                else
                {
                    newCell.SetText(new LocalizedText(hero.Details.CharacterName));
                }

                newCell.Button.onClick.AddListener(() => OnBotHeroSelected(hero));
            }

            // Restricts typing to integers, which keeps input in the form int.Parse expects in
            // UserActionBotGame.
            eloInputField.contentType = TMP_InputField.ContentType.IntegerNumber;
        }

        private void OnBotHeroSelected(CharacterDefinition hero)
        {
            selectedHero = hero;
        }

        private void OnArenaSelected(ArenaEntry arena)
        {
            selectedArena = arena;
        }

        protected override void OnClose()
        {
            base.OnClose();
            timer.StopTimer();
            matchmakingOverlay.SetActive(false);
        }

        /// <summary>
        /// Every abort reason, user cancel included, shows the same toast and then closes the
        /// dialog.
        /// </summary>
        private void OnMatchmakingAborted(EMatchmakingAbortedReason reason)
        {
            timer.StopTimer();
            matchmakingOverlay.SetActive(false);

            ToastVO toast = new ToastVO(new FixedLocalizedText("Connection failed!"));
            GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toast);

            RequestClose();
        }

        /// <summary>
        /// Both room roles load with pvpGameMode once the participants are known.
        /// </summary>
        private void OnMatchmakingFinished(List<IMatchParticipant> matchParticipants)
        {
            timer.StopTimer();

            LoadMatch(pvpGameMode, matchParticipants);
        }
    }
}
