using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers
{
    /// <summary>
    /// Interface for modifiers that modify a value specific to a magic user (or aware of which is a player.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <remarks>
    /// This interface was specfically created for hero power modifiers. SupoerSpellPlayer could have been passed as tag
    /// along the value. But the more flexible way is to just pass the player into this method instead
    /// of coupling the tag into the value. This will later be useful for hero powers, but also for shield absorb power etc.
    /// </remarks>
    public interface IPlayerModifier<T>
    {
        /// <summary>
        /// Returns the changed value. The player argument lets the result depend on who cast the
        /// spell without having to tag the value itself.
        /// </summary>
        T Modify( SuperSpellPlayer player, SpellDefinition spell, T value );
    }
}
