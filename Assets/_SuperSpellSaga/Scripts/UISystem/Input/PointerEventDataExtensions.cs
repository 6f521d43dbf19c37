/*
 * Tests whether the object hit when the pointer was pressed is the given transform or one of its
 * descendants; a press that hit nothing returns false.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Input
{
    public static class PointerEventDataExtensions
    {
        public static bool IsPointerInsideTransform (this PointerEventData eventData, Transform transform)
        {
            var target = eventData.pointerPressRaycast.gameObject;
            return target != null && (target.transform == transform || target.transform.IsChildOf(transform));
        }
    }
}
