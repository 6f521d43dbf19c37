// Stand-in for the Unity engine: RaycastResult, one hit of a UI raycast.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        private GameObject m_GameObject;

        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            set { m_GameObject = value; }
        }

        public bool isValid
        {
            get { return module != null && gameObject != null; }
        }

        public void Clear()
        {
            this = default(RaycastResult);
        }

        public override string ToString()
        {
            // Unity's ToString prints many more fields, one per line; this stub gives only name,
            // module, distance and depth on one line.
            return isValid ? "Name: " + gameObject + ", module: " + module + ", distance: " + distance + ", depth: " + depth : string.Empty;
        }
    }
}
