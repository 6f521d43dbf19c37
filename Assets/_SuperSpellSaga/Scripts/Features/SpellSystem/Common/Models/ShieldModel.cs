/*
 * Keeps a per-player list of active shields. AddShield creates a player's list on first use and
 * appends to it, RemoveShield takes one shield out, and the two queries read the list. Lists are
 * never removed from the dictionary, so a player whose shields have all been removed keeps an
 * empty list.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models
{
    public class ShieldModel : IModel
    {
        private readonly Dictionary<SuperSpellPlayer, List<ActiveShield>> shields;

        public ShieldModel()
        {
            shields = new Dictionary<SuperSpellPlayer, List<ActiveShield>>();
        }

        public void AddShield(SuperSpellPlayer player, ActiveShield shield)
        {
            if (!shields.TryGetValue(player, out List<ActiveShield> activeShields))
            {
                activeShields = new List<ActiveShield>();
                shields.Add(player, activeShields);
            }

            activeShields.Add(shield);
        }
        public void RemoveShield(SuperSpellPlayer player, ActiveShield shield)
        {
            if (shields.TryGetValue(player, out List<ActiveShield> activeShields))
            {
                activeShields.Remove(shield);
            }
        }
        public bool HasActiveShield(SuperSpellPlayer player)
        {
            // An empty list left behind by RemoveShield counts as no shield because of the Count
            // check.
            return shields.TryGetValue(player, out List<ActiveShield> activeShields) && activeShields.Count > 0;
        }
        /// <summary>
        /// Returns null when the player has no list or an empty one. On equal GetShieldPower values
        /// the earlier-added shield wins, because the comparison is strictly greater.
        /// </summary>
        public ActiveShield GetStrongestShield(SuperSpellPlayer player)
        {
            if (shields.TryGetValue(player, out List<ActiveShield> activeShields))
            {
                ActiveShield strongestShield = null;
                foreach (ActiveShield shield in activeShields)
                {
                    if (strongestShield == null || shield.GetShieldPower() > strongestShield.GetShieldPower())
                    {
                        strongestShield = shield;
                    }
                }
                return strongestShield;
            }

            return null;
        }
    }
}
