/*
 * Registers one new SpellConversionService instance with the binder when this config is bound.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellConversion
{
    using GameUtilities.Communication.Configs.api;
    using GameUtilities.Communication.Registries.api;

    public class SpellConversionConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            binder.BindService<SpellConversionService>(new SpellConversionService());
        }
    }
}
