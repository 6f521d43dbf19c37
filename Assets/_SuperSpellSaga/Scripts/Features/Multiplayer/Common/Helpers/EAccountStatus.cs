/*
 * Account standing: DEFAULT at 0 or BANNED at 1.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers
{
    public enum EAccountStatus
    {
        DEFAULT = 0,
        BANNED = 1
    }
}
