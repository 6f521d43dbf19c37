using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Models.api;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models
{
    /// <summary>
    /// Model for cast effects that are in effect.
    /// </summary>
    public interface IActiveSpellEffectModel : IModel
    {
        /// <summary>
        /// Determines whether the given player has an active (casting, active, or blocking) cast effect.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <returns><c>true</c> if the given player has an active cast effect; otherwise, <c>false</c>.</returns>
        bool HasActiveSpellEffect( SuperSpellPlayer player );

        /// <summary>
        /// Gets the active (casting, active, or blocking) cast effect for the given player.
        /// Null - if no cast effect is active.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <returns>
        /// Null if no cast effect is active.
        /// </returns>
        ActiveSpell GetActiveEffect( SuperSpellPlayer player );

        /// <summary>
        /// Enumerates the active spell effects of all players.
        /// </summary>
        IEnumerable<ActiveSpell> GetActiveSpellEffects();
    }
}
