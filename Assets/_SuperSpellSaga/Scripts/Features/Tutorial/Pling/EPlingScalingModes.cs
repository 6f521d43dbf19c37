#pragma warning disable 1591

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Pling
{
    public enum EPlingScalingModes
    {
        /// <summary>
        /// Max, Min and Separated choose how the two scale axes are combined.
        /// </summary>
        Max,
        Min,
        Separated
    }
}
