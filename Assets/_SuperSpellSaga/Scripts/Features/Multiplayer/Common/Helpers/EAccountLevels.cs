/*
 * Account levels with explicit values 0, 10 and 100.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers
{
    public enum EAccountLevels
    {
        DEFAULT = 0,
        TESTER = 10,
        DEVELOPER = 100
    }
}
