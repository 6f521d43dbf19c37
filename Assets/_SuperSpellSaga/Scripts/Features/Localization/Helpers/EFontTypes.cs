/*
 * Font weights: Medium as default 0, or Bold.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Helpers
{
    public enum EFontTypes
    {
        Medium,
        Bold
    }
}
