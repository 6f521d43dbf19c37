/*
 * Shows a popup when this view's player fully blocks a spell's damage. On Start it makes its own
 * copies of the configured popups, sorts them by threshold from highest to lowest, and listens to
 * SpellBlockedSignal. On a block it works out the blocked damage as a share of current hitpoints
 * and shows the first popup whose threshold that share reaches. If none matches, it tries again
 * with the max-hitpoint entries. The popup text takes the mana color of the target's active spell
 * effect.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
    public class BlockFeedbackController : MonoBehaviour, IPlayerView
    {
        #region Fields

        [SerializeField]
        private List<BlockFeedbackEntry> maxHpEntries;
        [SerializeField]
        private List<BlockFeedbackEntry> hpEntries;

        /// <summary>
        /// Runtime copies sorted by threshold, highest first. Both GetVisuals lookups depend on
        /// this order.
        /// </summary>
        private List<BlockFeedbackEntry> sortedMaxHpEntries;
        private List<BlockFeedbackEntry> sortedHpEntries;

        /// <summary>
        /// Set through SetPlayer. Block events for any other target are ignored.
        /// </summary>
        private SuperSpellPlayer player;

        #endregion
        #region Unity

        private void Start()
        {
            // Both lists are sorted before the listener is added, so a callback never sees them
            // unset.
            sortedHpEntries = SortEntries(hpEntries);
            sortedMaxHpEntries = SortEntries(maxHpEntries);

            var blockSignal = GlobalContext.GetSignal<SpellBlockedSignal>();
            blockSignal.AddListener(OnSpellBlocked);
        }

        /// <summary>
        /// The serialized Visuals act as templates. Each one is instantiated under this transform,
        /// so the returned entries own their own popup objects.
        /// </summary>
        private List<BlockFeedbackEntry> SortEntries(List<BlockFeedbackEntry> entries)
        {
            var list = new List<BlockFeedbackEntry>(entries.Count);
            foreach (var entry in entries)
            {
                list.Add(new BlockFeedbackEntry
                {
                    BlockPercentage = entry.BlockPercentage,
                    Visuals = Instantiate(entry.Visuals, transform, false),
                });
            }
            // Reverses CompareTo to get descending order. For example, thresholds 0.2, 0.5, 0.1
            // become 0.5, 0.2, 0.1.
            list.Sort((a, b) => { return a.BlockPercentage.CompareTo(b.BlockPercentage) * -1; }); //desc ordering 
            return list;
        }

        /// <summary>
        /// Removes the listener that Start added.
        /// </summary>
        protected void OnDestroy()
        {
            var blockSignal = GlobalContext.GetSignal<SpellBlockedSignal>();
            blockSignal.RemoveListener(OnSpellBlocked);
        }
        #endregion
        #region IPlayerView - Interface
        public void SetPlayer(SuperSpellPlayer player)
        {
            this.player = player;
        }
        #endregion

        #region Callbacks

        private void OnSpellBlocked(DamageBlockVO data)
        {
            // Only complete blocks against this view's player get feedback.
            if (data.DamageVo.Target != player || !data.IsBlockedCompletely)
            {
                return;
            }

            var spellModel = GlobalContext.GetModel<IActiveSpellEffectModel>();
            var activeSpell = spellModel.GetActiveEffect(data.DamageVo.Target);
            // No popup is shown when the target has no active spell effect, because the text color
            // comes from that effect.
            if (activeSpell == null)
            {
                return;
            }
            var visuals = GetVisuals(sortedHpEntries, data, player.Hitpoints);

            // The max-hitpoint entries are used only when no current-hitpoint entry matches.
            if (visuals == null)
            {
                visuals = GetVisuals(sortedMaxHpEntries, data, player.MaxHitpoints);
            }
            if (visuals != null)
            {
                // Moving the popup to the last sibling makes it draw on top of the other popups.
                visuals.transform.SetAsLastSibling();
                var color = activeSpell.SpellData.Spell.ManaType.ManaColor;
                visuals.SetTextColor(color);
                visuals.Show();
            }
        }

        /// <summary>
        /// Returns the popup of the first entry whose threshold is at or below the blocked share.
        /// With descending order, that is the highest threshold reached. Returns null when every
        /// threshold is above the share.
        /// </summary>
        private BlockFeedbackPopUp GetVisuals(List<BlockFeedbackEntry> entries, DamageBlockVO data, int hpValue)
        {
            // The cast to float avoids integer division. For example, 30 blocked with 100
            // hitpoints gives 0.3, which with thresholds 0.5 and 0.2 selects the 0.2 entry.
            var blockPerc = (float)data.BlockedDamage / hpValue;

            foreach (var entry in entries)
            {
                if (entry.BlockPercentage <= blockPerc)
                {
                    return entry.Visuals;
                }
            }

            return null;
        }
        #endregion
        #region Nested Types

        [Serializable]
        private class BlockFeedbackEntry
        {
            /// <summary>
            /// The threshold is a fraction of hitpoints, limited to the range 0 to 1 in the
            /// inspector.
            /// </summary>
            [Range(0, 1)]
            public float BlockPercentage;
            [FormerlySerializedAs("Prefab")]
            public BlockFeedbackPopUp Visuals;
        }
        #endregion
    }
}
