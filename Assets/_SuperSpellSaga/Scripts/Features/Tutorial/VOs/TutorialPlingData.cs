/*
 * Value holding a pling's shape, scaling mode, position and size, built by two factory methods.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Pling;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs
{
    public struct TutorialPlingData
    {
        public EPlingShapes Shape;
        public EPlingScalingModes ScalingMode;
        public Vector2 Position;
        public Vector2 Size;

        public static TutorialPlingData Create(EPlingShapes shape, EPlingScalingModes scalingMode, Vector2 position, Vector2 size)
            => new TutorialPlingData() {Shape = shape, ScalingMode = scalingMode, Position = position, Size = size};

        /// <summary>
        /// Takes the target's world position together with its rect size, which is in the rect's
        /// local units.
        /// </summary>
        public static TutorialPlingData Create(EPlingShapes shape, EPlingScalingModes scalingMode, RectTransform target)
            => Create(shape, scalingMode, target.position, target.rect.size);
    }
}
