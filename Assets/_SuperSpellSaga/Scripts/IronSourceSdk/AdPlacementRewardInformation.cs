/*
 * Carries a rewarded ad's reward amount, reward name and placement name, either copied from an
 * IronSource placement or left at defaults by the parameterless constructor.
 */
namespace Assets._SuperSpellSaga.Scripts.IronSourceSdk
{
    public class AdPlacementRewardInformation
    {
        public int RewardAmount { get; set; }
        public string RewardName { get; set; }
        public string PlacementId { get; set; }

        public AdPlacementRewardInformation(IronSourcePlacement placement)
        {
            RewardAmount = placement.getRewardAmount();
            RewardName = placement.getRewardName();
            PlacementId = placement.getPlacementName();
        }

        public AdPlacementRewardInformation()
        {			
		}

    }
}
