/*
 * Simplest visualizer: visibility is the GameObject's own active flag and instant is ignored.
 * HideAndAnimateShow just deactivates and reactivates the object.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.View.impl
{
    public class WidgetVisualizer : MonoBehaviour
    {
        public virtual bool IsVisible => gameObject.activeSelf;

        public virtual void Show(bool instant)
        {
            gameObject.SetActive(value: true);
        }

        public virtual void Hide(bool instant)
        {
            gameObject.SetActive(value: false);
        }

        public virtual void HideAndAnimateShow()
        {
            Hide(instant: true);
            Show(instant: false);
        }
    }
}
