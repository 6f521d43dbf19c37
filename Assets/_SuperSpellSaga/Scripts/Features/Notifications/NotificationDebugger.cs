/*
 * A scene component whose inspector context-menu commands act on the shared NotificationService.
 * They log counts, add or remove the notification chosen by the EventId and DefinitionId fields,
 * clear by event or clear everything, and add notifications in bulk for the user's unlocked
 * heroes, their unlocked spells and their skins. Every add or remove goes through the service, so
 * each one saves the whole set and dispatches its signals.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Notifications
{
    public class NotificationDebugger : MonoBehaviour
    {
        /// <summary>
        /// ContextMenu items appear in the component's inspector menu, and each command fetches the
        /// service at the moment of the click.
        /// </summary>
        [ContextMenu("Notification count of event")]
        public void LogNotificationCountForEvent()
        {
            Debug.Log(string.Format("Notifications for event {0}: {1}", EventId,
                GameUtilities.Communication.Registries.impl.GlobalContext.GetService<NotificationService>()
                    .GetNotificationCountOfEvent(EventId)));
        }

        [ContextMenu("Total notification count")]
        public void LogTotalNotificationCount()
        {
            Debug.Log("Notifications: " +
                      GameUtilities.Communication.Registries.impl.GlobalContext.GetService<NotificationService>()
                          .GetTotalNoticationCount());
        }

        [ContextMenu("Add notification")]
        public void AddNotification()
        {
            // Adding a pair that is already present does nothing, so repeated clicks add no
            // duplicates.
            GameUtilities.Communication.Registries.impl.GlobalContext.GetService<NotificationService>().AddNotification(EventId, DefinitionId);
        }

        [ContextMenu("Clear notification")]
        public void ClearNotification()
        {
            // Removing a pair that is absent is silently ignored.
            GameUtilities.Communication.Registries.impl.GlobalContext.GetService<NotificationService>().RemoveNotification(EventId, DefinitionId);
        }

        [ContextMenu("Clear notifications of event")]
        public void ClearNotificationsOfEvent()
        {
            GameUtilities.Communication.Registries.impl.GlobalContext.GetService<NotificationService>().RemoveNotificationsOfEvent(EventId);
        }

        [ContextMenu("Clear all notifications")]
        public void ClearAllNotifications()
        {
            GameUtilities.Communication.Registries.impl.GlobalContext.GetService<NotificationService>().RemoveAllNotifications();
        }

        [ContextMenu("Unlock some heroes")]
        public void UnlockHeroes()
        {
            foreach (Hero hero in GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes())
            {
                if (!hero.IsLocked())
                {
                    // Only adds an event 21 notification for each hero that is already unlocked;
                    // no hero's lock state is changed.
                    GameUtilities.Communication.Registries.impl.GlobalContext.GetService<NotificationService>().AddNotification(21, (int) hero.Definition.Id);
                }
            }
        }

        [ContextMenu("Unlock some spells")]
        public void UnlockSpells()
        {
            foreach (Hero hero in GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes())
            {
                if (!hero.IsLocked())
                {
                    foreach (SpellVO spell in hero.SpellTree.SpellList)
                    {
                        if (!spell.IsLocked())
                        {
                            // Adds event 1 for each unlocked spell of an unlocked hero, and each
                            // add triggers its own save.
                            GameUtilities.Communication.Registries.impl.GlobalContext.GetService<NotificationService>().AddNotification(1, (int)spell.SpellSlotDefinitionId);
                        }
                    }
                }
            }
        }

        [ContextMenu("Unlock some skins")]
        public void UnlockSkins()
        {
            foreach (var hero in GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes())
            {
                if (hero.IsLocked())
                {
                    continue;
                }

                // Unlike GetSkinNotificationCount, this uses a fresh list and flags every skin
                // under event 12, whether visible or not.
                var skins = new System.Collections.Generic.List<HeroSkin>();
                hero.SkinStorage.GetSkins(skins);
                foreach (var skin in skins)
                {
                    GameUtilities.Communication.Registries.impl.GlobalContext.GetService<NotificationService>().AddNotification(12, skin.Id);
                }
            }
        }

        /// <summary>
        /// Set in the inspector: EventId picks the event for the single-notification commands, and
        /// DefinitionId picks the item within it.
        /// </summary>
        public int EventId;
        public int DefinitionId;
        
    }
}
