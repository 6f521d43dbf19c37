// Stand-in for the Spine runtime: the animations a skeleton holds (no bones or attachments).
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        private readonly List<Animation> animations = new List<Animation>();

        public List<Animation> Animations
        {
            get { return animations; }
        }

        /// <summary>Gives the animation with this name, or null.</summary>
        public Animation FindAnimation(string animationName)
        {
            foreach (Animation animation in animations)
            {
                if (animation.Name == animationName)
                {
                    return animation;
                }
            }
            return null;
        }
    }
}
