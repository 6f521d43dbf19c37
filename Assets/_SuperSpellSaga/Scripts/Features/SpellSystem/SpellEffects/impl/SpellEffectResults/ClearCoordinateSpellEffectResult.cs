using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults
{
    /// <summary>
    /// The grid cells an effect cleared, in the order they were picked.
    /// </summary>
    public class ClearCoordinateSpellEffectResult : ISpellEffectResult
    {
        public readonly List<GridCoordinates> coordinates = new List<GridCoordinates>();

        /// <summary>
        /// Successful when at least one cell was picked.
        /// </summary>
        public bool WasSuccessfull
        {
            get { return coordinates.Count > 0; }
        }
    }
}
