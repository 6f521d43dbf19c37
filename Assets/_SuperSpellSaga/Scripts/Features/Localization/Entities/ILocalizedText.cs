/*
 * Text that produces its localized string when Localize is called.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public interface ILocalizedText
    {
        string Localize();
    }
}
