/*
 * Reads a hero's notification state from the shared NotificationService. One method counts the
 * hero's visible skins flagged under event 11 or 12; the other reports whether any spell slot is
 * flagged under event 1 or 2.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;

namespace Assets._SuperSpellSaga.Scripts.Features.Notifications
{
    public static class HeroNotifications
    {
        public static int GetSkinNotificationCount(Hero hero)
        {
            int count = 0;
            var service = GameUtilities.Communication.Registries.impl.GlobalContext.GetService<NotificationService>();
            // The list comes from a pool and is returned to it before the method returns, so the
            // list must not be kept.
            var skins = GameToolBox.GameUtilities.Pooling.impl.ListPool<HeroSkin>.Get();
            hero.SkinStorage.GetSkins(skins);
            foreach (var skin in skins)
            {
                if (skin.IsVisibleForPlayer)
                {
                    // A skin flagged under both events still counts only once.
                    if (service.HasNotification(11, skin.Id) || service.HasNotification(12, skin.Id))
                    {
                        count++;
                    }
                }
            }
            GameToolBox.GameUtilities.Pooling.impl.ListPool<HeroSkin>.Pool(skins);
            return count;
        }

        public static bool HasSpellNotifications(Hero hero)
        {
            var service = GameUtilities.Communication.Registries.impl.GlobalContext.GetService<NotificationService>();
            foreach (var spell in hero.SpellTree.SpellList)
            {
                // Returns as soon as it finds the first flagged spell.
                if (service.HasNotification(1, (int)spell.SpellSlotDefinitionId) ||
                    service.HasNotification(2, (int)spell.SpellSlotDefinitionId))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
