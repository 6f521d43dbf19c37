/*
 * Receives the current reward presentation state through SetState.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets
{
    public interface IRewardPresentationListener
    {
        void SetState(ERewardPresentationStates state);
    }
}
