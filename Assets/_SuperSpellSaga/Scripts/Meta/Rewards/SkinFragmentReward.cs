/*
 * Reward entry of type SKIN_FRAGMENT. It reports whether the amount reaches the skin's stored
 * fragments, and reads the unlocked state from the skin.
 */
namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards {
    using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
    using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

    public class SkinFragmentReward : IReward {
        public ERewardType RewardType {
            get { return ERewardType.SKIN_FRAGMENT; }
        }

        public HeroSkin Skin { get; set; }

        public int Amount { get; set; }

        public bool DiscoveredSkin {
            // Requires Skin to be set; an Amount of 9 against 9 stored Fragments gives true, and 8
            // against 9 gives false.
            get { return this.Amount >= this.Skin.Fragments; }
        }

        public bool UnlockedSkin {
            get { return this.Skin.IsUnlocked; }
        }
    }
}
