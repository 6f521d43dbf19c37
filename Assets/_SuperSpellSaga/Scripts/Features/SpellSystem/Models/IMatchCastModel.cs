using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models
{
    /// <summary>
    /// Model for player casts.
    /// This is the main cast model! It tells you which casts the player is doing!
    /// </summary>
    public interface IMatchCastModel : IModel
    {
        /// <summary>
        /// Gets the queued spell count of the given players.
        /// 0 if the player has no spell in queue.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <returns>The queued spell count.</returns>
        int GetQueuedSpellCount( SuperSpellPlayer player );

        /// <summary>
        /// Determines whether this instance has spells in cue the specified player.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <returns><c>true</c> if this instance has spells in cue the specified player; otherwise, <c>false</c>.</returns>
        bool HasSpellsInQeue( SuperSpellPlayer player );

        /// <summary>
        /// Determines whether the player is casting a spell.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <returns><c>true</c> if the player is casting a spell; otherwise, <c>false</c>.</returns>
        bool IsCastingSpell( SuperSpellPlayer player );

        /// <summary>
        /// Gets the casting spell of the player.
        /// Null if none is casting.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <returns></returns>
        SpellCastVO GetCastingSpell( SuperSpellPlayer player );

        /// <summary>
        /// Gets  next queued spell of the player.
        /// NULL if none is queued.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <returns></returns>
        SpellCastVO GetNextQueuedSpell( SuperSpellPlayer player );

        /// <summary>
        /// Gives the cast progress as a fraction. Obscured types keep this value obscured in
        /// memory.
        /// </summary>
        ObscuredFloat GetRelativeCastProgress( SuperSpellPlayer player );

        /// <summary>
        /// This model does not guarantee that last cast is currently active.
        /// Use IMatchExecutionModel or IMatchClock for specific activities.
        /// </summary>
        /// <param name="player"></param>
        /// <returns></returns>
        SpellCastVO GetLastSpellCast( SuperSpellPlayer player );

        /// <summary>
        /// This is a mutable list, so callers can change the history that the model keeps.
        /// </summary>
        List<SpellCastVO> CastHistory { get; }
    }
}
