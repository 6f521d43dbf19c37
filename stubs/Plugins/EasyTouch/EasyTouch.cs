// Stand-in for EasyTouch: turns the engine's pointer input (mouse button 0) into touch start, swipe
// and touch up events, checked once per frame by a hidden runner.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public static class EasyTouch
    {
        public delegate void TouchStartHandler(Gesture gesture);
        public delegate void TouchUpHandler(Gesture gesture);
        public delegate void SwipeHandler(Gesture gesture);

        private static TouchStartHandler touchStart;
        private static TouchUpHandler touchUp;
        private static SwipeHandler swipe;
        private static EasyTouchRunner runner;
        private static Gesture current;

        /// <summary>
        /// The four UI flags are only stored and are never read here. In EasyTouch they govern how
        /// touches over Unity UI are detected and reported.
        /// </summary>
        public static bool UICompatibility { get; private set; }
        public static bool UIDetection { get; private set; }
        public static bool AutoUpdateUI { get; private set; }
        public static bool AutoSelect { get; private set; }

        public static event TouchStartHandler On_TouchStart
        {
            add { touchStart += value; EnsureRunner(); }
            remove { touchStart -= value; }
        }

        public static event TouchUpHandler On_TouchUp
        {
            add { touchUp += value; EnsureRunner(); }
            remove { touchUp -= value; }
        }

        public static event SwipeHandler On_Swipe
        {
            add { swipe += value; EnsureRunner(); }
            remove { swipe -= value; }
        }

        public static void SetUICompatibily(bool value) { UICompatibility = value; }
        public static void SetEnableUIDetection(bool value) { UIDetection = value; }
        public static void SetAutoUpdateUI(bool value) { AutoUpdateUI = value; }
        public static void SetEnableAutoSelect(bool value) { AutoSelect = value; }

        private static void EnsureRunner()
        {
            if (runner != null)
            {
                return;
            }
            GameObject holder = new GameObject("[EasyTouch]");
            Object.DontDestroyOnLoad(holder);
            runner = holder.AddComponent<EasyTouchRunner>();
        }

        internal static void RunnerDestroyed(EasyTouchRunner destroyed)
        {
            if (runner == destroyed)
            {
                runner = null;
            }
        }

        /// <summary>Reads the pointer once per frame: a press starts a touch, movement while held is
        /// a swipe, a release ends the touch.</summary>
        internal static void Poll()
        {
            Vector2 pointer = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                // Only one pointer is tracked, so fingerIndex is always 0 and a second touch gets
                // no gesture of its own, unlike the per-finger tracking in EasyTouch.
                current = new Gesture { fingerIndex = 0, position = pointer, startPosition = pointer };
                if (touchStart != null) touchStart(current);
                return;
            }

            if (current == null)
            {
                return;
            }

            if (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))
            {
                Gesture ended = current;
                current = null;
                ended.deltaPosition = pointer - ended.position;
                ended.position = pointer;
                if (touchUp != null) touchUp(ended);
                return;
            }

            if (pointer != current.position)
            {
                current.deltaPosition = pointer - current.position;
                current.position = pointer;
                if (swipe != null) swipe(current);
            }
        }
    }

    internal class EasyTouchRunner : MonoBehaviour
    {
        private void Update()
        {
            EasyTouch.Poll();
        }

        private void OnDestroy()
        {
            EasyTouch.RunnerDestroyed(this);
        }
    }
}
