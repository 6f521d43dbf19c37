/*
 * A ScriptableObject base that fulfils IRewardIntroSetup from two inspector fields: the condition
 * type the intro applies to, and a custom RewardIntro that defaults to null.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop
{
    public class SerializedRewardIntroSetup : ScriptableObject, IRewardIntroSetup
    {
        [SerializeField]
        private EConditionType rewardConditionType;
        public EConditionType RewardConditionType => rewardConditionType;


        [SerializeField]
        private RewardIntro intro = null;
        public RewardIntro CustomIntro => intro;
    }
}
