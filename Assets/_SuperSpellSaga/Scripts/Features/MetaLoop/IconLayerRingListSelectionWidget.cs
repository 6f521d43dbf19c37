/*
 * Ring list selection over icon layer definitions, where each preview slot shows the layer's
 * preview sprite. A definition's Prefab value is loaded from Resources as an IconLayer, and its
 * Preview sprite is assigned to the slot's Image. Positive and negative image arrays are wrapped
 * lazily into PreviewContainer adapters.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Icons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class IconLayerRingListSelectionWidget : RingListSelectionWidget<IconLayerDefinition>
    {
        [SerializeField] private Image[] positivePreviews;
        [SerializeField] private Image[] negativePreviews;

        private class PreviewContainer : IPreviewContainer<IconLayerDefinition>
        {
            private readonly Image image;

            public PreviewContainer(Image image)
            {
                this.image = image;
            }

            /// <summary>
            /// Resources.Load runs on every preview call with data.Prefab as the path; this class
            /// keeps no reference to the loaded layer.
            /// </summary>
            public void Preview(IconLayerDefinition data)
            {
                var layer = Resources.Load<IconLayer>(data.Prefab);
                image.sprite = layer.Preview;
            }
        }

        /// <summary>
        /// Because of yield, a new container is created for each image on every enumeration.
        /// </summary>
        protected override IEnumerable<IPreviewContainer<IconLayerDefinition>> GetNegativePreviews()
        {
            foreach (Image image in negativePreviews)
            {
                yield return new PreviewContainer(image);
            }
        }

        protected override IEnumerable<IPreviewContainer<IconLayerDefinition>> GetPositivePreviews()
        {
            foreach (Image image in positivePreviews)
            {
                yield return new PreviewContainer(image);
            }
        }
    }
}
