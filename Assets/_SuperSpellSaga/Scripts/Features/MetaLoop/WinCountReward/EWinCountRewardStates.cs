/*
 * States of the win count reward: cooldown, charging or collectable.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward
{
    public enum EWinCountRewardStates
    {
        Cooldown,

        Charging,

        Collectable
    }
}
