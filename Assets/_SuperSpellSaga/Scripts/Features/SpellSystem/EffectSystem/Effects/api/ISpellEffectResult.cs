namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api
{
    /// <summary>
    /// Spell effect result.
    /// </summary>
    public interface ISpellEffectResult
    {
        /// <summary>
        /// Gets a value indicating whether this <see cref="ISpellEffectResult"/> was success full.
        /// </summary>
        bool WasSuccessfull { get; }
    }
}
