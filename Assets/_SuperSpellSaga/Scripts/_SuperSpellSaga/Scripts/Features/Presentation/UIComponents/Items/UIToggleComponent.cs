using UnityEngine;

namespace _SuperSpellSaga.Scripts.Features.Presentation.UIComponents.Items
{
    /// <summary>
    /// Marks an interface part with UI tags so the <see cref="UIToggler" /> can show or hide it.
    /// It stays registered from Awake to OnDestroy, so a hidden (inactive) part can be shown
    /// again.
    /// </summary>
    public class UIToggleComponent : MonoBehaviour
    {
        [SerializeField, FlagsEnum] private UITag uiTag;

        public UITag UITag => uiTag;

        private void Awake()
        {
            UIToggler.Instance.Register(this);
        }

        private void OnDestroy()
        {
            UIToggler.Instance.Unregister(this);
        }
    }
}
