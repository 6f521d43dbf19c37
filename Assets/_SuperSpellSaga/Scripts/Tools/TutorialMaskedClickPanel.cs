/*
 * Filters UI raycasts for a tutorial overlay: Unity's raycaster asks it, for each pointer
 * position, whether the panel should catch the event. While locked, the panel catches every point.
 * After Unlock, a point inside any listed RectTransform, or any point at all when the list is
 * empty, passes through to the UI beneath and raises OnDown on a press, while points elsewhere
 * stay caught. ClearArea, AddArea and RemoveArea change the list at runtime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets._SuperSpellSaga.Scripts.Tools
{
    public class TutorialMaskedClickPanel : UIBehaviour, ICanvasRaycastFilter
    {
        [Tooltip("The list of RectTransforms that define the clickable area")] [SerializeField]
        private List<RectTransform> clickableAreas;

        public UnityEvent OnDown = new UnityEvent();

        //首先页卡一开始是锁定的状态
        private bool isLocked = true;

        //主动解锁所有点击事件方法
        public void Unlock()
        {
            isLocked = false;
        }

        public void ClearArea()
        {
            clickableAreas.Clear();
        }

        public void AddArea(RectTransform rectTransform)
        {
            clickableAreas.Add(rectTransform);
        }

        public void RemoveArea(RectTransform rectTransform)
        {
            clickableAreas.Remove(rectTransform);
        }

        /// <summary>
        /// Returning true means the panel is hit and blocks what lies below it; returning false
        /// lets the ray pass through.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            //在isLocked为true锁定状态下，全屏都可点
            if (isLocked == true)
            {
                return true;
            }

            //标记关闭，对所有可点击区域生效
            if (clickableAreas.Count == 0)
            {
                NotifyClick();
                return false;
            }

            //解锁状态下，只可响应指定的可点击区域
            foreach (RectTransform rectTransform in clickableAreas)
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera,
                    out Vector2 localMousePosition);
                // The screen point is turned into each rect's local space, so pivot and scale are
                // taken into account; the first rect that contains it decides the result.
                if (rectTransform.rect.Contains(localMousePosition))
                {
                    NotifyClick();
                    return false;
                }
            }

            return true;
        }

        private void NotifyClick()
        {
            // The filter also runs while the pointer is only hovering, so OnDown fires only in the
            // frame a touch or a key or mouse button goes down.
            if (AnyTouchBegan() || Input.anyKeyDown)
            {
                OnDown.Invoke();
            }
        }

        private static bool AnyTouchBegan()
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
