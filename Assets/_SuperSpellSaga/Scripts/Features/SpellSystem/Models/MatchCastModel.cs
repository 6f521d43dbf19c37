/*
 * Keeps one PlayerCastQueue per player plus a shared list of cast history. Every per-player query
 * goes through GetOrCreateCastQueue, so even read-only calls such as IsCastingSpell or
 * GetQueuedSpellCount create a queue for a player not seen before. That queue then appears in
 * GetCastQueues. CastHistory exposes the live list that ActivateSpellCommand appends to.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models {
    public class MatchCastModel:IMatchCastModel {

        /// <summary>
        /// Returns the list itself, so changes made by callers alter the stored history.
        /// </summary>
        public List<SpellCastVO> CastHistory {
            get { return castHistory; }
        }
        
        private readonly Dictionary<SuperSpellPlayer, PlayerCastQueue> spellQueues;
        private readonly List<SpellCastVO> castHistory = new List<SpellCastVO>();

        public MatchCastModel() {
            spellQueues = new Dictionary<SuperSpellPlayer, PlayerCastQueue>(SuperSpellPlayerComparer.Instance);
        }

        public int GetQueuedSpellCount( SuperSpellPlayer player ) {
            return GetOrCreateCastQueue(player).SpellsInQueue;
        }

        public bool HasSpellsInQeue( SuperSpellPlayer player ) {
            return GetQueuedSpellCount(player)>0;
        }

        public SpellCastVO GetNextQueuedSpell( SuperSpellPlayer player ) {
            // Returns the first item of the queue, or null when the queue is empty.
            foreach(SpellCastVO castVO in GetSpellQueue(player).GetQueue()) {
                return castVO;
            }

            return null;
        }

        public PlayerCastQueue GetSpellQueue( SuperSpellPlayer player ) {
            return GetOrCreateCastQueue(player);
        }

        public bool IsCastingSpell( SuperSpellPlayer player ) {
            return GetOrCreateCastQueue(player).IsCasting;
        }

        public SpellCastVO GetCastingSpell( SuperSpellPlayer player ) {
            return GetOrCreateCastQueue(player).CastingSpell;
        }

        public IEnumerable<PlayerCastQueue> GetCastQueues() {
            // Includes only players whose queue has already been created by an earlier query.
            return spellQueues.Values;
        }

        public ObscuredFloat GetRelativeCastProgress( SuperSpellPlayer player ) {
            return GetOrCreateCastQueue(player).RelativeCastProgress;
        }
        
        /// <summary>
        /// Player keys are matched through SuperSpellPlayerComparer, so equality follows that
        /// comparer.
        /// </summary>
        private PlayerCastQueue GetOrCreateCastQueue( SuperSpellPlayer player ) {
            PlayerCastQueue queue;
            if( !spellQueues.TryGetValue(player, out queue) ) {
                queue = new PlayerCastQueue(player);
                spellQueues.Add(player, queue);
            }

            return queue;
        }
        

        public SpellCastVO GetLastSpellCast( SuperSpellPlayer player ) {
            return GetSpellQueue(player).GetLastSpellCast();
        }
    }
}
