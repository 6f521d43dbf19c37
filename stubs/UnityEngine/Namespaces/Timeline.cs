// Stand-in for the Unity engine: Timeline package (an asset type only; nothing is played).
namespace UnityEngine.Timeline
{
    public class TimelineAsset : ScriptableObject
    {
        public double duration { get { return 0; } }
    }
}
