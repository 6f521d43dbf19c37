using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets
{
    /// <summary>
    /// The visual of one kind of map reward (chest, quest, ...) lying on a map slot; each kind
    /// names the reward condition it shows.
    /// </summary>
    public abstract class SlotRewardWidget : AWidget
    {
        public abstract EConditionType RewardConditionType { get; }

        public MapReward Reward { get; private set; }

        /// <summary>
        /// With forceUpdate the visual jumps to the reward's state instead of animating to it.
        /// </summary>
        public virtual void SetReward(MapReward reward, bool forceUpdate = false)
        {
            Reward = reward;
        }

        /// <summary>
        /// Plays the reward's appearance.
        /// </summary>
        public abstract void Spawn();

        /// <summary>
        /// Plays the reward's collection.
        /// </summary>
        public abstract void Collect();
    }
}
