using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults
{
    /// <summary>
    /// A result that carries nothing but whether the effect succeeded; the two instances are shared.
    /// </summary>
    public class DefaultSpellEffectResult : ISpellEffectResult
    {
        public static readonly DefaultSpellEffectResult Success = new DefaultSpellEffectResult(true);
        public static readonly DefaultSpellEffectResult Failure = new DefaultSpellEffectResult(false);

        public bool WasSuccessfull { get; private set; }

        private DefaultSpellEffectResult(bool wasSuccessfull)
        {
            WasSuccessfull = wasSuccessfull;
        }
    }
}
