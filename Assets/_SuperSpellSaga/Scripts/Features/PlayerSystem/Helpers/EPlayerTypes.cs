/*
 * Bot is -1 and Human is 1, so the default value 0 is neither.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers
{
    public enum EPlayerTypes
    {
        Bot = -1,

        Human = 1
    }
}
