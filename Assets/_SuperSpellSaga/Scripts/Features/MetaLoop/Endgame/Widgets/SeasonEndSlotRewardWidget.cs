/*
 * Shows a season-end reward slot with a chest model and animator states on top of the base slot
 * reward. SetReward loads the chest prefab from the reward definition on first use, puts unlocked
 * rewards into Idle and steps the animator. Spawn and Collect fire animator triggers, and Collect
 * also plays the collect sound when one is assigned.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Widgets
{
    public class SeasonEndSlotRewardWidget : SlotRewardWidget
    {
        [SerializeField]
        protected Animator animator;

        [SerializeField]
        protected AAudioProvider collectAudio;

        [SerializeField]
        protected Transform chestContainer;

        private GameObject chestInstance;

        public override EConditionType RewardConditionType => EConditionType.SEASON_END_REWARD;

        public override void SetReward(MapReward reward, bool forceUpdate = false)
        {
            base.SetReward(reward, false);
            
            // The chest is created once per widget; later SetReward calls keep the first chest,
            // even for a different reward.
            if(chestInstance == null)
            {
                GameObject prefab = GlobalContext.GetService<AssetLoadingService>().LoadAsset<GameObject>(reward.RewardDefinition.SeasonEndRewardDetails.MapChestPrefab);
                chestInstance = Instantiate(prefab, chestContainer);
            }

            if (!reward.IsLocked)
            {
                animator.Play("Idle");
            }

            // A zero step followed by an epsilon step evaluates the animator now, so the state set
            // by Play shows without waiting a frame.
            animator.Update(0);
            animator.Update(Mathf.Epsilon);
        }

        public override void Spawn()
        {
            animator.SetTrigger("Show");
        }

        public override void Collect()
        {
            animator.SetTrigger("Collect");
            if (collectAudio != null)
            {
                GlobalContext.GetService<AudioPlayerService>().PlaySound(collectAudio.GetAudioClip(), EAudioCategory.Effect, false);
            }
        }
    }
}
