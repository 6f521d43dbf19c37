/*
 * Ring list selection over color gradient definitions, previewed by tinting UI Images. Each
 * preview shows only the definition's single PreviewColor, not the gradient itself. Positive and
 * negative image arrays are wrapped lazily into ImagePreview adapters when the base class asks for
 * them.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Icons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class GradientRingListSelectionWidget : RingListSelectionWidget<ColorGradientDefinition>
    {
        [SerializeField] private Image[] positivePreviewImages;
        [SerializeField] private Image[] negativePreviewImages;


        /// <summary>
        /// Adapter that binds one Image to the preview interface and tints it with the gradient's
        /// PreviewColor.
        /// </summary>
        private class ImagePreview : IPreviewContainer<ColorGradientDefinition>
        {
            private readonly Image image;

            public ImagePreview(Image image)
            {
                this.image = image;
            }

            public void Preview(ColorGradientDefinition data)
            {
                image.color = data.PreviewColor;
            }
        }

        /// <summary>
        /// Because of yield, a new adapter is created for each image on every enumeration.
        /// </summary>
        protected override IEnumerable<IPreviewContainer<ColorGradientDefinition>> GetNegativePreviews()
        {
            foreach (Image image in negativePreviewImages)
            {
                yield return new ImagePreview(image);
            }
        }

        protected override IEnumerable<IPreviewContainer<ColorGradientDefinition>> GetPositivePreviews()
        {
            foreach (Image image in positivePreviewImages)
            {
                yield return new ImagePreview(image);
            }
        }
    }
}
