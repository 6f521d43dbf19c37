/*
 * Raises the EventSystem drag threshold once at Start by Screen.dpi / modifier and never lowers
 * it: a threshold of 10 at 480 dpi with modifier 160 becomes 30.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Components
{
    public class DragThresholdAdjust : MonoBehaviour
    {
        [SerializeField] private float modifier = 160f;
        
        private void Start()
        {
            var current = EventSystem.current.pixelDragThreshold;
            EventSystem.current.pixelDragThreshold = Mathf.Max(current, (int)(current * Screen.dpi / modifier));
        }
    }
}
