// Stand-in for EasyTouch: one touch event handed to the listeners.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public int fingerIndex;
        public Vector2 position;
        public Vector2 startPosition;
        public Vector2 deltaPosition;

        /// <summary>The world point under a screen position, on the plane through the world origin
        /// facing the main camera; without a camera the screen position is given back.</summary>
        public Vector3 GetTouchToWorldPoint(Vector3 position3D)
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return position3D;
            }
            float depth = -camera.transform.position.z;
            return camera.ScreenToWorldPoint(new Vector3(position3D.x, position3D.y, depth));
        }
    }
}
