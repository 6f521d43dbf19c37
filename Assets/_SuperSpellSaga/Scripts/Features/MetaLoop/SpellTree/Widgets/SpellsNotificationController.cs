/*
 * Keeps one pooled notification overlay for each spell that currently has a new-spell or upgrade
 * notification. The cells map ties each spell to its overlay and is the only state shared by the
 * methods. SetSpells clears and rebuilds the map. UpdateSpell reads NotificationService and then
 * adds, reuses or returns the overlay for one spell. Clear returns every overlay to the pool.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Assets.GameToolBox.GameUtilities.Pooling.api;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.Widgets
{
    public class SpellsNotificationController
    {
        private readonly IObjectPool<SpellNotificationOverlay> pool;
        /// <summary>
        /// Holds at most one overlay per spell. Every overlay taken from the pool is stored here
        /// until it is returned.
        /// </summary>
        private readonly Dictionary<SpellVO, SpellNotificationOverlay> cells;
        /// <summary>
        /// Supplies the transform an overlay should follow for a spell. It may return null to skip
        /// that spell.
        /// </summary>
        private readonly Func<SpellVO, Transform> containerGetter;
        /// <summary>
        /// When false, new-spell notifications are ignored and only upgrade notifications create
        /// overlays.
        /// </summary>
        private readonly bool showNewSpellNotification;

        public SpellsNotificationController(bool showNewSpellNotification, IObjectPool<SpellNotificationOverlay> pool, Func<SpellVO, Transform> containerGetter)
        {
            this.showNewSpellNotification = showNewSpellNotification;
            this.pool = pool;
            this.cells = new Dictionary<SpellVO, SpellNotificationOverlay>();
            this.containerGetter = containerGetter;
        }

        /// <summary>
        /// Clearing first means spells missing from the new list lose their overlays.
        /// </summary>
        public void SetSpells(List<SpellVO> spells)
        {
            Clear();
            foreach (SpellVO spell in spells)
            {
                UpdateSpell(spell);
            }
        }

        public void UpdateSpell(SpellVO spell)
        {
            NotificationService notificationService = GlobalContext.GetService<NotificationService>();
            // Both notifications are looked up by the spell's slot definition id. For example,
            // with showNewSpellNotification false, a spell that has only a SpellNew notification
            // gets both flags false, and any overlay it had is returned.
            bool isNewSpell = showNewSpellNotification && notificationService.HasNotification(ENotificationContext.SpellNew, (int)spell.SpellSlotDefinitionId);
            bool isNewUpgrade = notificationService.HasNotification(ENotificationContext.SpellUpgradeAvailable, (int)spell.SpellSlotDefinitionId);
            if (isNewSpell || isNewUpgrade)
            {
                Transform container = containerGetter.Invoke(spell);
                // With a null container, nothing changes, and an overlay the spell already has
                // stays as it was.
                if (container != null)
                {
                    // Reuses the spell's existing overlay, so repeated updates never take a second
                    // one from the pool.
                    if (!cells.TryGetValue(spell, out SpellNotificationOverlay overlay))
                    {
                        overlay = pool.Get();
                        cells.Add(spell, overlay);
                    }
                    overlay.Setup(container, isNewSpell, isNewUpgrade);
                }
            }
            else if (cells.TryGetValue(spell, out SpellNotificationOverlay overlay))
            {
                pool.Pool(overlay);
                cells.Remove(spell);
            }
        }

        public void Clear()
        {
            // Returns all overlays before emptying the map, so none stay checked out of the pool.
            pool.Pool(cells.Values);
            cells.Clear();
        }
    }
}
