// Stand-in for the Spine runtime: an animation of a skeleton (name and length only).
namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }

        public float Duration { get; set; }
    }
}
