// Stand-in for Unity UI Extensions (VerticalScrollSnap): pages stacked top to bottom.
namespace UnityEngine.UI.Extensions
{
    public class VerticalScrollSnap : ScrollSnapBase
    {
        public override void GetPositionforPage(int page, ref Vector3 target)
        {
            target.y = page * PageSize.y;
        }

        public void AddChild(GameObject page, bool worldPositionStays)
        {
            AddScreen(page, worldPositionStays);
        }
    }
}
