/*
 * Font material variants, Blueish as default 0.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Helpers
{
    public enum EFontMaterials
    {
        Blueish,
        MediumBlue,
        Purple,
        PurpleBright
    }
}
