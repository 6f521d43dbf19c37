// Stand-in for the Unity engine: ICanvasRaycastFilter, a component that can refuse UI raycast hits.
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
