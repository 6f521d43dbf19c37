/*
 * Holds the outcome of collecting a map slot: the map reward, the Reward granted, the hard
 * currency spent and whether the collect was premium. Every property can be set after
 * construction, and readers check for null.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.VOs
{
    public class MapSlotCollectionResult
    {
        public MapReward MapReward { get; set; }
        public Reward ReceivedReward { get; set; }
        public int HardCurrencySpent { get; set; }
        public bool PremiumCollect { get; set; }

        public MapSlotCollectionResult(MapReward mapReward, Reward receivedReward, int hardCurrencySpent, bool premiumCollect)
        {
            MapReward = mapReward;
            ReceivedReward = receivedReward;
            HardCurrencySpent = hardCurrencySpent;
            PremiumCollect = premiumCollect;
        }
    }
}
