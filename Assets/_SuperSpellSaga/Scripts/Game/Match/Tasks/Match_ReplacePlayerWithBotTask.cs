/*
 * Hands a player's slot to a bot: the bot is attached locally at once, and if a room is joined the
 * bot's setup is also sent into the room as a Photon event. The bot config copies the player's
 * profile, seed and deck, is converted by NetworkParser and serialized with JsonUtility. The task
 * then waits in OnPhotonEvent: the same event code coming back carries a match id and finishes the
 * task, while event 199 fails it.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Photon;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Tasks {
    public class Match_ReplacePlayerWithBotTask : PhotonTask {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(Match_ReplacePlayerWithBotTask));

        /// <summary>
        /// Used both to send the request and to recognise its reply.
        /// </summary>
        private const byte EVENT_REPLACE_WITH_BOT = 6;

        private SuperSpellPlayer player;
        private BotDefinition bot;

        public Match_ReplacePlayerWithBotTask(SuperSpellPlayer player, BotDefinition bot) {
            this.player = player;
            this.bot = bot;
        }

        protected override void Execute() {
            LOGGER.LogInfo("REPLACING PLAYER WITH BOT!");

            // Dispatched before the room check, so the bot is attached even when the task finishes
            // early without a room.
            GlobalContext.GetSignal<AttachBotToPlayerSignal>().Dispatch(player, bot);

            //if i am not in a match for some reason (lost connection too early)
            if (PhotonNetwork.room == null) {
                OnFinished();
                return;
            }

            //create bot entity

            var botAsMatchEntity = new Features.BotSystem.Entities.BotMatchParticipant.BotConfig();
            botAsMatchEntity.BotDefinition = bot;
            botAsMatchEntity.BotName = player.PlayerProfile.PlayerName;
            botAsMatchEntity.BotPowerElo = (int)player.PlayerProfile.Elo;
            botAsMatchEntity.BotSkillElo = (int)player.PlayerProfile.Elo;
            botAsMatchEntity.AreaId = player.PlayerProfile.AreaId;
            botAsMatchEntity.HeroLevel = player.PlayerProfile.CharacterLevel;
            botAsMatchEntity.Skin = bot.BotCharacter.GetSkin((int)player.PlayerProfile.SkinId, true);
            botAsMatchEntity.Seed = player.Seed;
            botAsMatchEntity.Deck = player.CardDeck;

            string json = JsonUtility.ToJson(NetworkParser.ParseMatchBotInfo(botAsMatchEntity), false);

            var options = new RaiseEventOptions();
            options.Receivers = ReceiverGroup.All;
            options.TargetActors = new int[] { PhotonNetwork.player.ID }; //target myself

            GlobalContext.GetService<PhotonPlugin>().PhotonGameObject.RaiseEvent(EVENT_REPLACE_WITH_BOT, json, true, options);

        }

        public override void OnPhotonEvent(byte eventCode, object content, int senderId) {
            base.OnPhotonEvent(eventCode, content, senderId);

            // Only the server's error event (199) fails the task; other events are not its answer
            // and are ignored.
            if (eventCode == EVENT_REPLACE_WITH_BOT) {
                // If the content is not a string, matchId is null and that null is still
                // dispatched.
                string matchId = content as string;
                GlobalContext.GetSignal<SetMatchIdSignal>().Dispatch(matchId);
                OnFinished();
            } else if (eventCode == 199) {
                OnFailed(MatchTypes.EMatchmakingFailedReason.Error);
            }
        }


    }
}
