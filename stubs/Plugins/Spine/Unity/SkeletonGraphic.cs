// Stand-in for the Spine Unity runtime: a UI skeleton graphic; keeps its animation state, draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        /// <summary>A frozen skeleton does not advance its animations.</summary>
        public bool freeze;

        private SkeletonData skeletonData;
        private Spine.AnimationState animationState;

        public SkeletonData SkeletonData
        {
            get
            {
                if (skeletonData == null)
                {
                    skeletonData = new SkeletonData();
                }
                return skeletonData;
            }
        }

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (animationState == null)
                {
                    animationState = new Spine.AnimationState(SkeletonData);
                }
                return animationState;
            }
        }

        private void Update()
        {
            if (freeze)
            {
                return;
            }
            AnimationState.Update(Time.deltaTime);
        }
    }
}
