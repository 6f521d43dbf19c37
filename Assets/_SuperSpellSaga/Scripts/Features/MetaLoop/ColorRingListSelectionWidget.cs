/*
 * Ring list selection over colors, where each preview slot is a UI Image tinted with the color it
 * previews. The base class asks for positive and negative previews, and each array is wrapped
 * lazily into one ImagePreview per image.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ColorRingListSelectionWidget : RingListSelectionWidget<Color>
    {
        [SerializeField] private Image[] positivePreviewImages;
        [SerializeField] private Image[] negativePreviewImages;

        /// <summary>
        /// Adapter that binds one Image to the preview interface; previewing only sets that image's
        /// tint.
        /// </summary>
        private class ImagePreview : IPreviewContainer<Color>
        {
            private readonly Image image;

            public ImagePreview(Image image)
            {
                this.image = image;
            }

            public void Preview(Color data)
            {
                image.color = data;
            }
        }

        /// <summary>
        /// Because of yield, every enumeration creates new wrappers around the same images.
        /// </summary>
        protected override IEnumerable<IPreviewContainer<Color>> GetNegativePreviews()
        {
            foreach (Image image in negativePreviewImages)
            {
                yield return new ImagePreview(image);
            }
        }

        protected override IEnumerable<IPreviewContainer<Color>> GetPositivePreviews()
        {
            foreach (Image image in positivePreviewImages)
            {
                yield return new ImagePreview(image);
            }
        }
    }
}
