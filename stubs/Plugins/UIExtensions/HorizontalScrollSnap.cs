// Stand-in for Unity UI Extensions (HorizontalScrollSnap): pages side by side, left to right.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : ScrollSnapBase
    {
        public override void GetPositionforPage(int page, ref Vector3 target)
        {
            target.x = -page * PageSize.x;
        }

        public void AddChild(GameObject page, bool worldPositionStays)
        {
            AddScreen(page, worldPositionStays);
        }
    }
}
