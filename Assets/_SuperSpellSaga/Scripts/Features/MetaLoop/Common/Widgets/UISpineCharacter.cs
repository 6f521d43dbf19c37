/*
 * Spine-based hero view for UI that plays named skeleton animations on track 0 and returns to the
 * looping idle after one-shot animations. Awake records the skeleton's starting material, so
 * SetDefaultMaterial can restore it after SetMaterial swaps it. Animation names come from the
 * serialized Animations block. Every play path first checks that the name exists in the skeleton
 * data, so a missing name is skipped instead of played.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services.AudioSystem;
using Assets._SuperSpellSaga.Scripts.Features.Heroes.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Heroes.Definitions;
using Spine.Unity;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class UISpineCharacter : HeroView
    {
        [SerializeField]
        private SkeletonGraphic skeleton;
        [SerializeField]
        private Transform scaleNode;
        [SerializeField]
        private Animations animations;

        public SkeletonGraphic Skeleton => skeleton;

        private Material defaultMaterial;

        public bool IsIdleAnimation
        {
            get
            {
                var entry = skeleton.AnimationState.GetCurrent(0);
                // True only when track 0 is playing the idle animation by name; an empty track
                // counts as not idle.
                return entry != null && entry.Animation.Name == animations.Idle;
            }
        }

        public override void SetAnimated(bool isAnimated)
        {
            // Freezing stops the skeleton from advancing, so passing false holds the current pose.
            skeleton.freeze = !isAnimated;
        }

        private void Awake()
        {
            defaultMaterial = skeleton.material;
        }

        public override void SetScale(float scale)
        {
            // Without a scale node the skeleton's existing scale is multiplied, so repeated calls
            // compound, e.g. 0.5 twice gives 0.25; with a scale node the scale is set absolutely.
            if (scaleNode == null)
            {
                skeleton.transform.localScale *= scale;
            }
            else
            {
                scaleNode.localScale = new Vector3(scale, scale, scale);
            }
        }

        public override void SetVisible(bool isVisible)
        {
            skeleton.enabled = isVisible;
        }

        public override void SetMaterial(Material material)
        {
            skeleton.material = material;
            // Marks the graphic's material dirty so the UI picks up the change.
            Skeleton.SetMaterialDirty();
        }

        public void SetDefaultMaterial()
        {
            SetMaterial(defaultMaterial);
        }

        public void PlaySelectAnimation()
        {
            PlayAnimationAndThenIdle(animations.Select);
        }

        public void PlayVictoryAnimation()
        {
            PlayAnimationAndThenIdle(animations.Victory);
        }

        public void PlayIdleAnimation()
        {
            if (IsValidAnimation(animations.Idle))
            {
                skeleton.AnimationState.SetAnimation(0, animations.Idle, true);
            }
        }

        public void PlayRandomActionAnimation()
        {
            // An empty action list plays nothing.
            if (animations.Actions.Length < 1)
            {
                return;
            }

            // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1
            // can be chosen.
            var animationName = animations.Actions[UnityEngine.Random.Range(0, animations.Actions.Length)];
            if (IsValidAnimation(animationName))
            {
                PlayAnimationAndThenIdle(animationName);
            }
        }

        public void PlayLevelUpAnimation()
        {
            PlayAnimationAndThenIdle(animations.LevelUp);
        }

        public void PlayQuestFinishedAnimation()
        {
            PlayAnimationAndThenIdle(animations.LevelUp);
        }

        private bool IsValidAnimation(string animationName)
        {
            var animation = skeleton.SkeletonData.FindAnimation(animationName);
            return animation != null;
        }

        private void PlayAnimationAndThenIdle(string animationName)
        {
            if (IsValidAnimation(animationName))
            {
                // Unfreezes first, so the one-shot animation plays even after SetAnimated(false)
                // or StopAnimations.
                skeleton.freeze = false;
                skeleton.AnimationState.SetAnimation(0, animationName, false);

                if (IsValidAnimation(animations.Idle))
                {
                    // Idle is queued as a loop after the one-shot, so the character settles back
                    // into idle.
                    skeleton.AnimationState.AddAnimation(0, animations.Idle, true, 0f);
                }
            }
        }

        public void StopAnimations()
        {
            PlayIdleAnimation();
            // Idle is set before freezing, so the character is left frozen on idle rather than on
            // an action.
            skeleton.freeze = true;
        }

        [Serializable]
        public class Animations
        {
            public string[] Actions;
            /// <summary>
            /// Defaults used unless changed in the Inspector; Select and LevelUp both default to
            /// the victory animation name.
            /// </summary>
            public string Idle = "Idle";
            public string Victory = "Victory";
            public string Select = "Victory";
            public string LevelUp = "Victory";
        }
    }
}
