// Stand-in for the Unity engine: CanvasGroup (alpha, interactable, blocksRaycasts, ignoreParentGroups kept).
namespace UnityEngine
{
    public class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        /// <summary>
        /// Setters here only store the value; in Unity, changing a group property also calls
        /// OnCanvasGroupChanged on UI components under the group.
        /// </summary>
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }

        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return blocksRaycasts;
        }
    }
}
