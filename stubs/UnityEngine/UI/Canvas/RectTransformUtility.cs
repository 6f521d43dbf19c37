// Stand-in for the Unity engine: RectTransformUtility (screen points to rect-local points; no camera: screen = world plane).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// Puts the screen point on the rect's plane. Without a camera (overlay canvas) screen
        /// pixels are world units; with one, the camera's ray is cut with the plane.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Vector3 planeNormal = rect.rotation * Vector3.back;
            Vector3 planePoint = rect.position;
            Vector3 origin;
            Vector3 direction;
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, planePoint.z - 100f);
                direction = Vector3.forward;
            }
            else
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                origin = ray.origin;
                direction = ray.direction;
            }
            float denominator = Vector3.Dot(direction, planeNormal);
            if (Mathf.Approximately(denominator, 0f)) return false;
            float distance = Vector3.Dot(planePoint - origin, planeNormal) / denominator;
            if (distance < 0f) return false;
            worldPoint = origin + direction * distance;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 worldPoint;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint)) return false;
            localPoint = rect.InverseTransformPoint(worldPoint);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 localPoint;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint) && rect.rect.Contains(localPoint);
        }
    }
}
