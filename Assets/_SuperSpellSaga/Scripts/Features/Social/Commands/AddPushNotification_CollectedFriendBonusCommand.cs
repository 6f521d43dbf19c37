/*
 * A command that schedules the friend-bonus-ready push notification. It gets the notification
 * service and logs a warning and stops if none is registered. Otherwise it reads the seconds
 * remaining on the user's friend bonus timer from the game state. It then passes that count to the
 * service together with the notification key.
 */
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Notifications;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.Commands
{
  public class AddPushNotification_CollectedFriendBonusCommand : ICommand<Reward>
  {
    private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AddPushNotification_CollectedFriendBonusCommand));
    
    public void Execute(Reward reward)
    {
      INotificationService notificationService = GlobalContext.GetService<INotificationService>();

      if(notificationService == null)
      {
        LOGGER.LogWarning("No notification service available!");
        return;
      }

      IGameState gameState = GlobalContext.GetModel<IGameState>();

      int secondsUntilCollect = gameState.User.FriendObject.FriendBonusTimeLeft.Value;
      
      notificationService.SchedulePushNotification("FRIEND_BONUS_READY_TO_COLLECT", secondsUntilCollect, false);
    }
  }
}
