// Stand-in for the Spine runtime: one animation playing or queued on a track.
namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry(Animation animation, bool loop, float delay)
        {
            Animation = animation;
            Loop = loop;
            Delay = delay;
        }

        public Animation Animation { get; private set; }

        public bool Loop { get; set; }

        public float Delay { get; set; }

        public float MixDuration { get; set; }

        /// <summary>Seconds this entry has played.</summary>
        public float TrackTime { get; set; }

        internal TrackEntry Next { get; set; }

        internal bool IsComplete
        {
            get { return !Loop && TrackTime >= Animation.Duration; }
        }
    }
}
