/*
 * Command that clears shown and pending notifications through INotificationService. It only logs a
 * warning when no service is registered. The TimeSpan argument is accepted to satisfy
 * ICommand<TimeSpan> but is not read.
 */
using System;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Notifications
{
    public class ClearNotificationShadeCommand : ICommand<TimeSpan>
    {
        static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ClearNotificationShadeCommand));

        public void Execute(TimeSpan time)
        {
            INotificationService notificationService = GlobalContext.GetService<INotificationService>();
            if (notificationService == null) {
                LOGGER.LogWarning("No notification service available!");
                return;
            }
            notificationService.ClearNotificationShade();
        }
    }
}
