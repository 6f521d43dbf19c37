/*
 * Drags the target transform with the mouse while a pointer is held on this element, moving it by
 * the mouse offset since pointer down. When shouldReturn is set, the target jumps back to its
 * starting position on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match.SpellSpawner
{
	public class DragableUIPanel : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler
	{
		public Transform target;

		private bool isMouseDown;

		private Vector3 startMousePosition;

		private Vector3 startPosition;

		public bool shouldReturn = false;

		private void Start()
		{
		}

		public void OnPointerDown(PointerEventData dt)
		{
			isMouseDown = true;
			startPosition = target.position;
			startMousePosition = Input.mousePosition;
		}

		public void OnPointerUp(PointerEventData dt)
		{
			isMouseDown = false;
			if (shouldReturn)
			{
				target.position = startPosition;
			}
		}

		private void Update()
		{
			if (isMouseDown)
			{
				// Example: the pointer goes down at mouse (100, 50) with the target at (300, 200);
				// when the mouse moves to (130, 40), the target moves to (330, 190).
				Vector3 vector = Input.mousePosition - startMousePosition;
				Vector3 position = startPosition + vector;
				target.position = position;
			}
		}
	}
}
