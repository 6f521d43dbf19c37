/*
 * Positions one parallax layer vertically. Its local z serves as its depth, and UpdatePosition
 * sets the anchored y to the drag height times the depth factor, clamped between minHeight and
 * maxHeight.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Header
{
	public class ParallaxLayer : MonoBehaviour
	{
		[SerializeField] private float maxHeight;
		[SerializeField] private float minHeight;
		[SerializeField] private bool stayAtTop;

		private RectTransform cachedTransform;

		private RectTransform RectTransform
		{
			get
			{
				return cachedTransform != null ? cachedTransform : cachedTransform = (RectTransform) transform;
			}
		}

		public float Depth
		{
			get
			{
				return RectTransform.localPosition.z;
			}
		}

		public void UpdatePosition(float dragHeight, float depthFactor)
		{
			var anchoredPosition = RectTransform.anchoredPosition;
			var minY = minHeight;
			var maxY = stayAtTop ? 0 : maxHeight;
			
			// With stayAtTop set, a positive drag height is followed one to one; otherwise the
			// clamp's ceiling is 0 instead of maxHeight.
			if(dragHeight > 0 && stayAtTop)
			{
				anchoredPosition.y = dragHeight;
			}
			else
			{
				anchoredPosition.y = Mathf.Clamp(dragHeight * depthFactor, minY, maxY);
			}

			RectTransform.anchoredPosition = anchoredPosition;
		}
	}
}
