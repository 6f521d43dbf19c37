/*
 * Clan access status: Public as default 0, Private or Closed.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Enums
{
    public enum EClanStatus
    {
        Public,
        Private,
        Closed
    }
}
