using UnityEngine;

namespace UnityUtilities.Components.Toggle
{
    /// <summary>
    /// A component with an on/off state that it shows through UpdateUI; the serialized state is
    /// shown on Awake.
    /// </summary>
    public abstract class AToggleComponent : MonoBehaviour
    {
        [SerializeField] private bool isActive;

        public bool IsActive
        {
            get { return isActive; }
        }

        public void SetActive(bool active)
        {
            isActive = active;
            UpdateUI(isActive);
        }

        protected abstract void UpdateUI(bool isActive);

        private void Awake()
        {
            UpdateUI(isActive);
        }
    }
}
