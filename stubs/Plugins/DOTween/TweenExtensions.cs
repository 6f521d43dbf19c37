// Stand-in for DOTween: controls and queries on a running tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null) t.SetPlaying(true);
            return t;
        }

        /// <summary>Stops the tween; with complete, it first jumps to its end and fires OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.KillNow(complete);
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && !t.IsKilled;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.IsPlayingInternal;
        }
    }
}
