/*
 * What a grid entry carries, spell, mana or token, stored as a byte.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers
{
    public enum EAttachmentTypes : byte
    {
        Spell,
        Mana,
        Token
    }
}
