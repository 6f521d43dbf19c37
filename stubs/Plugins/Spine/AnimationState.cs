// Stand-in for the Spine runtime: which animation plays on each track, advanced by time; nothing is posed or drawn.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        private readonly SkeletonData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data)
        {
            this.data = data;
            TimeScale = 1f;
        }

        public float TimeScale { get; set; }

        /// <summary>Plays the animation at once on the track, dropping what was queued there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(Find(animationName), loop, 0f);
            SetTrack(trackIndex, entry);
            return entry;
        }

        /// <summary>Queues the animation after the last one on the track; with nothing playing it starts at once.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry(Find(animationName), loop, delay);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetTrack(trackIndex, entry);
                return entry;
            }

            while (last.Next != null)
            {
                last = last.Next;
            }
            last.Next = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        /// <summary>Moves every track on; a queued entry takes over when the one before it has
        /// ended (a delay of 0 or less counts from that end) or its delay has passed.</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null)
                {
                    continue;
                }

                current.TrackTime += delta;
                TrackEntry next = current.Next;
                if (next == null)
                {
                    continue;
                }

                float startAt = next.Delay > 0f ? next.Delay : current.Animation.Duration + next.Delay;
                if (current.TrackTime >= startAt && (next.Delay > 0f || current.IsComplete || current.Loop))
                {
                    next.TrackTime = current.TrackTime - startAt;
                    tracks[i] = next;
                }
            }
        }

        private void SetTrack(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            tracks[trackIndex] = entry;
        }

        /// <summary>The skeleton data of the stand-in holds no loaded animations, so an unknown
        /// name is played as an animation of no length.</summary>
        private Animation Find(string animationName)
        {
            return data.FindAnimation(animationName) ?? new Animation(animationName, 0f);
        }
    }
}
