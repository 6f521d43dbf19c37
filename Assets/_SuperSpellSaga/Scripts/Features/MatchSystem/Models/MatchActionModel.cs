/*
 * Holds the match's pending and scheduled actions, its canceled action chains and a per-player
 * action chain counter. Both action lists are writable through public fields but exposed only as
 * enumerables through the interface. Player keys are matched with SuperSpellPlayerComparer.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;
using ClassExtensions.Extensions;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models
{
    public class MatchActionModel : IMatchActionModel
    {
        static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(MatchActionModel));

        private readonly Dictionary<SuperSpellPlayer, ObscuredInt> actionChainIds;

        public readonly List<IAction> PendingActions;
        public readonly List<IAction> ScheduledActions;

        IEnumerable<IAction> IMatchActionModel.PendingActions => PendingActions;

        IEnumerable<IAction> IMatchActionModel.ScheduledActions => ScheduledActions;

        public readonly Dictionary<SuperSpellPlayer, HashSet<ObscuredInt>> CanceledActionChains;

        public ObscuredBool HasPendingActions => PendingActions.Count > 0;

        public MatchActionModel()
        {
            PendingActions = new List<IAction>(); 
            ScheduledActions = new List<IAction>(); 
            actionChainIds = new Dictionary<SuperSpellPlayer, ObscuredInt>(SuperSpellPlayerComparer.Instance);
            CanceledActionChains = new Dictionary<SuperSpellPlayer, HashSet<ObscuredInt>>(SuperSpellPlayerComparer.Instance);
        }

        /// <summary>
        /// Scans the scheduled actions linearly, comparing each Owner to the player with ==.
        /// Returns false for an empty list or when no action belongs to the player.
        /// </summary>
        public ObscuredBool HasScheduledActions(SuperSpellPlayer player)
        {
            if (ScheduledActions.Count > 0)
            {
                foreach (var action in ScheduledActions)
                {
                    if (action.Owner == player) return true;
                }
            }

            return false;
        }

        public ObscuredInt GetCurrentActionChainId(SuperSpellPlayer player)
        {
            return actionChainIds.GetOrAdd(player);
        }

        /// <summary>
        /// Reads and writes back through the indexer, so the player must already have an entry, for
        /// example from an earlier GetCurrentActionChainId call. Otherwise the read throws
        /// KeyNotFoundException.
        /// </summary>
        public void IncrementActionChainId(SuperSpellPlayer player)
        {
            actionChainIds[player]++;
        }
    }
}
