/*
 * Spawns tutorial highlight ("pling") objects whenever ShowPlingSignal fires while this component
 * is enabled. ShowPling picks the circle or rect prefab by shape and computes a scale that maps
 * the prefab's rect size onto the requested size. It then instantiates the prefab under the
 * container, places it at the requested world position and activates it.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Pling;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Components
{
    public class TutorialPlingController : MonoBehaviour
    {
        [SerializeField]
        private RectTransform circlePlingPrefab;
        [SerializeField]
        private RectTransform rectPlingPrefab;
        [SerializeField]
        private Transform container;

        private void OnEnable()
        {
            GlobalContext.GetSignal<ShowPlingSignal>().AddListener(ShowPling);
        }

        private void OnDisable()
        {
            GlobalContext.GetSignal<ShowPlingSignal>().RemoveListener(ShowPling);
        }

        public void ShowPling(TutorialPlingData data)
        {
            // Any shape other than Circle uses the rect prefab.
            RectTransform prefab = data.Shape == EPlingShapes.Circle ? circlePlingPrefab : rectPlingPrefab;
            Vector2 originalSize = prefab.rect.size;
            Vector2 scale = GetScale(originalSize, data.Size, data.ScalingMode);

            // Instantiated with worldPositionStays false, then placed through its world position.
            RectTransform pling = Instantiate(prefab, container, false);
            pling.position = data.Position;
            pling.localScale = scale;
            // Activated explicitly, so the object shows even if the prefab is stored inactive.
            pling.gameObject.SetActive(true);
        }

        /// <summary>
        /// Example: a 100x50 prefab with a 200x200 target gives factors 2 and 4. Separated returns
        /// (2, 4, 1), Min returns (2, 2, 1), which fits inside the target, and Max returns (4, 4,
        /// 1), which covers it. Z always stays 1.
        /// </summary>
        private Vector3 GetScale(Vector2 originalSize, Vector2 targetSize, EPlingScalingModes scalingMode)
        {
            float xFactor = targetSize.x / originalSize.x;
            float yFactor = targetSize.y / originalSize.y;

            if (scalingMode == EPlingScalingModes.Separated)
            {
                return new Vector3(xFactor, yFactor, 1f);
            }
            if (scalingMode == EPlingScalingModes.Min)
            {
                float factor = Mathf.Min(xFactor, yFactor);
                return new Vector3(factor, factor, 1f);
            }
            if (scalingMode == EPlingScalingModes.Max)
            {
                float factor = Mathf.Max(xFactor, yFactor);
                return new Vector3(factor, factor, 1f);
            }

            // Any other scaling mode leaves the prefab at its own size.
            return Vector3.one;
        }
    }
}
