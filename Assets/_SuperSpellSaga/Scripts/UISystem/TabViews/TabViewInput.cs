/*
 * Turns pointer drags on a TabView into paging. The content follows the pointer along the view's
 * axis, and on release it moves one tab for a short swipe or otherwise snaps to the nearest tab.
 * Only the pointer that began the gesture is tracked. Movement starts once that pointer is
 * dragThreshold away from its press point, and then the start tab, cursor, content position and
 * time are recorded.
 */
#pragma warning disable 0649

using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.UISystem.TabViews
{
	[RequireComponent(typeof(TabView))]
	public class TabViewInput : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(TabViewInput));

		[SerializeField] private float dragThreshold;
		[SerializeField] private float minimalSwipeDuration = 0.01f;
		[SerializeField] private float maximalSwipeDuration = 0.25f;
		[SerializeField] private ScrollRect.MovementType movementType;
		[SerializeField] private float elasticValue = 0.55f;

		private TabView tabView;

		private float dragStartTime;
		private Vector2 dragStartContentPosition;
		private Vector2 dragStartLocalCursor;
		private Vector2 lastDragContentPosition;
		private int dragStartTabIndex;
		private float velocity;
		private bool isDragable = true;
		private int startPointerId = -1;
		private bool isDragging;

		public void SetDraggable(bool isDraggable)
		{
			this.isDragable = isDraggable;

			// Disabling also drops an ongoing drag, so after re-enabling the threshold must be
			// crossed again and start values are recorded anew.
			isDragging = isDragging && isDraggable;
		}

		public bool IsDraggable()
		{
			return isDragable;
		}

		private void Awake()
		{
			tabView = GetComponent<TabView>();
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			// -1 means no gesture is tracked, so a second pointer cannot take over a running one.
			if (startPointerId != -1)
			{
				return;
			}

			this.startPointerId = eventData.pointerId;

			if (isDragable)
			{
				isDragging = false;
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (!isDragable || eventData.pointerId != startPointerId)
			{
				return;
			}

			if (!isDragging)
			{
				if (Vector2.Distance(eventData.position, eventData.pressPosition) < dragThreshold)
				{
					return;
				}

				isDragging = true;

				tabView.StopScrolling();

				dragStartTabIndex = tabView.FocusedTabIndex;
				dragStartLocalCursor = Vector2.zero;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(tabView.Viewport, eventData.position,
					eventData.pressEventCamera, out dragStartLocalCursor);
				dragStartContentPosition = tabView.ContentPosition;
				lastDragContentPosition = dragStartContentPosition;
				dragStartTime = Time.time;
			}

			var axis = (int) tabView.Orientation;
			var pointerPosition = eventData.position;
			if (eventData.button != PointerEventData.InputButton.Left ||
			    !RectTransformUtility.ScreenPointToLocalPointInRectangle(tabView.Viewport, pointerPosition,
				    eventData.pressEventCamera, out var localCursor))
			{
				return;
			}

			var newPosition = tabView.ContentPosition;

			// The target is the start content position plus the cursor's travel since the drag
			// began. Only the target's change since the last event is added to the current
			// position, so steps damped at the edges stay damped. For example, a cursor moving
			// from 100 to 130 adds 30.
			var contentPosition =
				dragStartContentPosition[axis] + (localCursor[axis] - dragStartLocalCursor[axis]);

			var deltaPosition = newPosition[axis] + (contentPosition - lastDragContentPosition[axis]);

			lastDragContentPosition[axis] = contentPosition;

			ApplyMovementType(axis, ref deltaPosition);

			newPosition[axis] = deltaPosition;
			tabView.ContentPosition = newPosition;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.pointerId != startPointerId)
			{
				return;
			}

			if (!isDragable)
			{
				startPointerId = -1;
				return;
			}

			var axis = (int) tabView.Orientation;
			var dragDuration = Time.time - dragStartTime;
			// A swipe counts only if the focused tab did not change and the drag lasted between
			// the minimal and maximal durations. For example, a 0.1 s drag ending 80 units along
			// the positive axis from the press goes to the previous tab.
			if (tabView.FocusedTabIndex == dragStartTabIndex && dragDuration >= minimalSwipeDuration &&
			    dragDuration <= maximalSwipeDuration)
			{
				if (eventData.position[axis] - eventData.pressPosition[axis] > 0)
				{
					tabView.ScrollToPreviousTab();
				}
				else
				{
					tabView.ScrollToNextTab();
				}
			}
			else
			{
				tabView.ScrollToClosestTab();
			}

			startPointerId = -1;
		}

		private void ApplyMovementType(int axis, ref float newContentPosition)
		{
			switch (movementType)
			{
				case ScrollRect.MovementType.Unrestricted:
					break;
				case ScrollRect.MovementType.Clamped:
					// Keeps the content between its fully scrolled end and 0: content 1000 with
					// viewport 250 gives -750 to 0.
					newContentPosition = Mathf.Clamp(newContentPosition,
						-(tabView.ContentRect.size[axis] - tabView.ViewportRect.size[axis]), 0f);
					break;
				case ScrollRect.MovementType.Elastic:
					// oldPosition is the negative of this step, so beyond a bound the new position
					// is the current one plus the step times the damping.
					var oldPosition = tabView.ContentPosition[axis] - newContentPosition;
					var minimumPosition = -(tabView.ContentRect.size[axis] - tabView.ViewportRect.size[axis]);
					var maximumPosition = 0f;
					if (newContentPosition < minimumPosition)
					{
						var overStretching = Mathf.Abs(newContentPosition - minimumPosition);
						var damping = GetDamping(overStretching, tabView.ViewportRect.size[axis]);
						newContentPosition = tabView.ContentPosition[axis] - oldPosition * damping;
					}
					else if (newContentPosition > maximumPosition)
					{
						var overStretching = newContentPosition - maximumPosition;
						var damping = GetDamping(overStretching, tabView.ViewportRect.size[axis]);
						newContentPosition = tabView.ContentPosition[axis] - oldPosition * damping;
					}

					break;
			}
		}

		private float GetDamping(float overStretching, float viewSize)
		{
			// Damping shrinks as overstretch grows relative to view size. elasticValue 0.55, view
			// 500 and overstretch 100 give 0.35, and at 275 or more damping is 0, so the content
			// stops.
			var scaledOffset = overStretching / viewSize;
			return Mathf.Clamp01(elasticValue - scaledOffset);
		}
	}
}
