/*
 * Works out the local player's status for the current match and broadcasts it, with the opponent's
 * name, through ChangeClientOnlineStatusSignal, which ChatService passes to the chat model.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat
{
    public class SetFightStatusCommand : ICommand
    {
        public void Execute()
        {
            // The last non-local player found becomes the opponent; if there is none, the name
            // stays null.
            SuperSpellPlayer opponent = null;
            IPlayerModel model = GlobalContext.GetModel<IPlayerModel>();
            foreach (SuperSpellPlayer player in model.GetPlayers())
            {
                if (!player.IsLocalPlayer)
                {
                    opponent = player;
                }
            }

            string name = opponent?.PlayerProfile.PlayerName;
            IMatchConfigurationModel configurationModel = GlobalContext.GetModel<IMatchConfigurationModel>();

            EMatchTypes matchType = configurationModel.GameMode.MatchType;
            EPlayerStatus status;
            // Replay maps to WATCHING_REPLAY and keeps the profile name. Bot and boss matches map
            // to FIGHTING_BOT and use the bot character's name instead. Every other match type
            // maps to FIGHTING.
            switch (matchType)
            {
                case EMatchTypes.Replay:
                    status = EPlayerStatus.WATCHING_REPLAY;
                    break;

                case EMatchTypes.BotMatch:
                case EMatchTypes.BossMatch:
                    status = EPlayerStatus.FIGHTING_BOT;
                    if (opponent != null)
                    {
                        name = opponent.TheCharacterDefinition.Details.CharacterName;
                    }

                    break;

                default:
                    status = EPlayerStatus.FIGHTING;
                    break;
            }

            GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>()
                .Dispatch(status, name);
        }
    }
}
