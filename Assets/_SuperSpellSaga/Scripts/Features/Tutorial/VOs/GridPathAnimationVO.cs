using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs
{
    /// <summary>
    /// VO containing the data of the Grid Path animation
    /// </summary>
    public class GridPathAnimationVO
    {
        /// <summary>
        /// List of coordinates to connect together
        /// </summary>
        public IEnumerable<GridCoordinates> Coordinates;

        /// <summary>
        /// Animation duration
        /// </summary>
        public float Duration;

        /// <summary>
        /// Delay before animation start
        /// </summary>
        public readonly float Delay;

        public GridPathAnimationVO(IEnumerable<GridCoordinates> coordinates, float duration, float delay = 0)
        {
            // The sequence is stored as given, not copied, so a lazy sequence runs again each time
            // it is enumerated.
            Coordinates = coordinates;
            // Duration and delay are not range-checked here.
            Duration = duration;
            Delay = delay;
        }
    }
}
