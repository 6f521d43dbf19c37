/*
 * Moves header parallax layers as a scroll view scrolls. On each scroll change, every layer gets
 * the content's negated vertical offset and a factor equal to its depth over the focal depth. When
 * no layers are assigned, they are collected from the children.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Header
{
	public class ParallaxController : MonoBehaviour
	{
		[Tooltip("The focal depth used as reference for individual layer depth.")]
		[SerializeField] float focalDepth = 100f;
		[SerializeField] float factor = 1f;

		[SerializeField] private ParallaxLayer[] layers;

		[SerializeField] private ScrollRectEx scrollRect;

		void Awake()
		{
			if (layers == null || layers.Length == 0)
				layers = GetComponentsInChildren<ParallaxLayer>(true);
		}

		void OnEnable()
		{
			if(scrollRect)
			{
				scrollRect.onValueChanged.AddListener(OnScrolled);
				UpdateParallax();
			}
		}

		void OnDisable()
		{
			if(scrollRect)
				scrollRect.onValueChanged.RemoveListener(OnScrolled);
		}
		
		void OnScrolled(Vector2 delta)
		{
			UpdateParallax();
		}

		void UpdateParallax()
		{
			var dragHeight = scrollRect.content.anchoredPosition.y;
			foreach(var layer in layers)
			{
				// For example, a layer at depth 50 with a focal depth of 100 and a factor of 1
				// gets 0.5, so it moves half as far as the content.
				var depthFactor = layer.Depth / focalDepth * factor;
				layer.UpdatePosition(-dragHeight, depthFactor);
			}
		}
	}
}
