using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Meta.Map
{
    /// <summary>
    /// The reward placed on a map slot. For quests, TimeLeft is -1 until heroes are sent on it,
    /// then counts the seconds down to 0, when the reward can be collected.
    /// </summary>
    public class MapReward
    {
        public enum ERewardStates
        {
            NotStarted,
            Running,
            Finished
        }

        public string Id { get; private set; }

        /// <summary>
        /// The slot the reward lies on.
        /// </summary>
        public MapSlot Owner { get; private set; }

        public AreaDefinition AreaDefinition { get; set; }

        public RewardDefinition RewardDefinition { get; set; }

        /// <summary>
        /// Seconds left: -1 not started, above 0 running, 0 finished.
        /// </summary>
        public int TimeLeft { get; set; }

        /// <summary>
        /// False while a locally made change still waits for the backend's confirmation.
        /// </summary>
        public bool ReceivedFromServer { get; set; }

        /// <summary>
        /// The mana type each hero slot asks for; null for a slot without a requirement.
        /// </summary>
        public List<ManaDefinition> HeroSlots { get; set; }

        /// <summary>
        /// The heroes sent on the quest, by slot; null for an empty slot.
        /// </summary>
        public List<Hero> AssignedHeroes { get; set; }

        public int BonusCounter { get; set; }

        /// <summary>
        /// A preview of a reward the player has not reached yet (a slot of a later stage); it
        /// cannot be collected.
        /// </summary>
        public bool IsLocked { get; private set; }

        public string SeasonId { get; set; }

        public MapReward(string id, MapSlot owner, bool isLocked = false)
        {
            Id = id;
            Owner = owner;
            IsLocked = isLocked;
            TimeLeft = -1;
            HeroSlots = new List<ManaDefinition>();
            AssignedHeroes = new List<Hero>();
        }

        public ERewardStates GetState()
        {
            if (TimeLeft < 0)
            {
                return ERewardStates.NotStarted;
            }

            return TimeLeft > 0 ? ERewardStates.Running : ERewardStates.Finished;
        }
    }
}
