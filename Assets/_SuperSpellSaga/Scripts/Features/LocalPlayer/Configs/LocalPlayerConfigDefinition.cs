/*
 * Registers the local player's state and behaviour when this config asset is bound. One GameState
 * built around a fresh User is bound as the IGameState model, three services are bound by type,
 * and each signal fetched through GetSignal is bound to a newly created command. Commands that
 * read or change player state get that same GameState instance, so they and any reader of the
 * IGameState model share one object. The two key strings decide which stored entries the load and
 * save commands use.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Commands;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Replays.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Replays.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Social.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Communication;
using static GameUtilities.Communication.Registries.impl.GlobalContext;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Configs
{
    [CreateAssetMenu(fileName = "Config_LocalPlayer", menuName = "SuperSpellSaga/Configuration/Local Player Config")]
    public class LocalPlayerConfigDefinition : AConfigDefinition
    {
        /// <summary>
        /// Serialized, so each config asset can set its own key in the Inspector; only the
        /// player-data save command receives it.
        /// </summary>
        [SerializeField] private string playerDataKey = "LOCAL_PLAYER_DATA";

        [SerializeField] [Tooltip("Editor only. Overrides the local user id.")]
        private string overrideUserId;

        /// <summary>
        /// Private and not marked SerializeField, so Unity does not serialize it and the
        /// initializer value is the one used. It goes to both the load command and the player id
        /// save command.
        /// </summary>
        private string playerIdKey = "GALBEZO_PLAYER_ID";

        /// <summary>
        /// Each call creates new GameState, service and command instances rather than reusing any
        /// made by an earlier call.
        /// </summary>
        public override void Bind(IBinder binder)
        {
            // Built first because the state-changing commands below take this instance in their
            // constructors.
            var gameState = new GameState(CreateUser());
            
            binder.BindModel<IGameState>(gameState);

            binder.BindService<MapProgressService>(new MapProgressService());
            binder.BindService<QuestService>(new QuestService());
            binder.BindService<CharacterService>(new CharacterService());
            // This command, the load and save commands and the character command all hold this
            // same gameState, so a change made by one is seen by the others.
            binder.SignalBinder.BindCommand(GetSignal<UpdateGameStateSignal>(), new UpdateGameStateCommand(gameState));

            var loadLocalPlayerData = new LoadLocalPlayerDataCommand(gameState, playerIdKey);
            binder.SignalBinder.BindCommand(GetSignal<LoadLocalPlayerDataSignal>(), loadLocalPlayerData);

            var saveLocalPlayerDataCommand = new SaveLocalPlayerDataCommand(gameState, playerDataKey);
            binder.SignalBinder.BindCommand(GetSignal<SaveLocalPlayerDataSignal>(), saveLocalPlayerDataCommand);

            var savePlayerIdSignal = new SavePlayerIdCommand(playerIdKey);
            binder.SignalBinder.BindCommand(GetSignal<SavePlayerIdSignal>(), savePlayerIdSignal);

            var setPlayerNameCommand = new SetPlayerNameCommand();
            binder.SignalBinder.BindCommand(GetSignal<SetPlayerNameSignal>(), setPlayerNameCommand);

            var setLocalPLayerDeckCommand = new SetLocalPlayerDeckCommand();
            binder.SignalBinder.BindCommand(GetSignal<SetLocalPlayerDeckSignal>(), setLocalPLayerDeckCommand);

            var setLocalPLayerCharacterCommand = new SetLocalPlayerCharacterCommand(gameState);
            binder.SignalBinder.BindCommand(GetSignal<SetLocalPlayerCharacterSignal>(), setLocalPLayerCharacterCommand);

            var addFriendCommand = new AddFriendCommand();
            binder.SignalBinder.BindCommand(GetSignal<AddFriendSignal>(), addFriendCommand);

            var loadAndShowReplayCommand = new LoadAndShowReplayCommand();
            binder.SignalBinder.BindCommand(GetSignal<LoadAndShowReplaySignal>(), loadAndShowReplayCommand);

            var loadReplayCommand = new ShowReplayCommand();
            binder.SignalBinder.BindCommand(GetSignal<ShowReplaySignal>(), loadReplayCommand);

            var showRandomReplayCommand = new ShowRandomReplayCommand();
            binder.SignalBinder.BindCommand(GetSignal<ShowRandomReplaySignal>(), showRandomReplayCommand);
        }

        /// <summary>
        /// Starts from a default User; GameState reads PlayerId and PlayerName from this object on
        /// every access.
        /// </summary>
        private User CreateUser()
        {
            return new User();
        }
    }
}
