/*
 * Provides typed keys for extra data stored on a Reward: each RewardDetail<T> holds an integer id
 * and passes it to the reward's GetDetail and SetDetail, and RewardDetails declares the shared
 * keys with ids 1 and 2.
 */
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Galbezo.Network.Serializer;

namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards
{
    public static class RewardDetails
    {
        public static readonly RewardDetail<int> MapSlotId = new RewardDetail<int>(1);
        public static readonly RewardDetail<EMatchTypes> MatchType = new RewardDetail<EMatchTypes>(2);
    }

    public class RewardDetail<T>
    {
        private readonly int id;

        public RewardDetail(int id)
        {
            this.id = id;
        }

        public T Get(Reward reward)
        {
            return reward.GetDetail<T>(id);
        }

        public void Set(Reward reward, T detail)
        {
            reward.SetDetail(id, detail);
        }
    }
}
