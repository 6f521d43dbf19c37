/*
 * Drives a slot reward's animator through its locked, collectable, unlock and collect stages. When
 * collected, it can play a sound through the global audio service. It gives RewardConditionType as
 * NONE, and its other state handling goes through the base SetReward.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets {
    public class InstantSlotRewardWidget : SlotRewardWidget {
        [SerializeField] protected Animator animator;
        [SerializeField] protected AAudioProvider collectAudio;

        public override EConditionType RewardConditionType => EConditionType.NONE;


        public override void SetReward(MapReward reward, bool forceUpdate = false) {
            // The base class is always called with false, so forcing an instant state change is
            // handled only here.
            base.SetReward(reward, false);
            animator.SetBool("IsCollectable", !reward.IsLocked);
            // The animator normally reaches the locked or collectable state through the
            // IsCollectable bool. With forceUpdate it jumps straight to the matching state
            // instead.
            if (forceUpdate) {
                if (reward.IsLocked) {
                    animator.Play("Locked");
                }
                else {
                    animator.Play("Collectable");
                }
                // Evaluating the animator right away applies the state played above in this call,
                // rather than at the animator's next update.
                animator.Update(0f);
                animator.Update(Mathf.Epsilon);
            }
        }

        public override void Spawn() {
            animator.SetTrigger("Unlock");
        }

        public override void Collect() {
            animator.SetTrigger("Collect");

            // The sound is optional; without a provider, collecting only fires the trigger.
            if (collectAudio != null)
                GlobalContext.GetService<AudioPlayerService>().PlaySound(collectAudio.GetAudioClip(), EAudioCategory.Effect, false);
        }
    }
}
