// Stand-in for the Spine Unity runtime: a world-space skeleton component; keeps its animation state, draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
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

        public Spine.AnimationState state
        {
            get { return AnimationState; }
        }

        private void Update()
        {
            // This only advances the animation state by the frame's time. Spine's own component
            // also applies that state to the skeleton and updates its world transforms, which this
            // stub skips.
            AnimationState.Update(Time.deltaTime);
        }
    }
}
