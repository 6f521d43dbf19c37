/*
 * Drives the ad reward chest slot on the map through an Animator. SetReward marks the chest
 * collectable when the reward is unlocked. Spawn and Collect fire the Unlock and Collect triggers,
 * and Collect also plays an optional effect sound.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Widgets
{
    public class AdChestSlotRewardWidget : SlotRewardWidget
    {
        [SerializeField] protected Animator animator;
        [SerializeField] protected AAudioProvider collectAudio;
        // --------------------------------------------------------------------------------------------------------
        public override EConditionType RewardConditionType { get { return EConditionType.AD_REWARD_CHEST; } }
        // --------------------------------------------------------------------------------------------------------
        public override void SetReward(MapReward reward, bool forceUpdate = false)
        {
            // The base always receives false, so forceUpdate is handled only by the snap below.
            base.SetReward(reward, false);

            this.animator.SetBool("IsCollectable", !reward.IsLocked);

            if (forceUpdate)
            {
                // Jumps straight to the Collectable state and evaluates the Animator twice at
                // once. The chest then shows that pose this frame instead of waiting for the next
                // update or a transition.
                this.animator.Play("Collectable");
                this.animator.Update(0);
                this.animator.Update(Mathf.Epsilon);
            }
        }
        // --------------------------------------------------------------------------------------------------------
        public override void Spawn()
        {
            animator.SetTrigger("Unlock");
        }
        // --------------------------------------------------------------------------------------------------------
        public override void Collect()
        {
            animator.SetTrigger("Collect");
            // Without an audio provider only the animation trigger fires.
            if(collectAudio != null)
            {
                GlobalContext.GetService<AudioPlayerService>().PlaySound(collectAudio.GetAudioClip(),EAudioCategory.Effect);
            }
        }
    }
}
