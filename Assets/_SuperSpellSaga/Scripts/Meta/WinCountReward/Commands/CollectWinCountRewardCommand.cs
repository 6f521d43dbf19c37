/*
 * Opens the rewards dialog with a context holding a win count reward intro and the promise of the
 * backend collect request. The request is sent as the command runs, before the dialog opens. On
 * success the reward is dispatched through WinCountRewardCollectedSignal; on failure the exception
 * goes to BackendRequestFailedSignal, tagged with the request type.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.WinCountReward.Signals;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.WinCountReward.Commands
{
    /// <summary>
    /// Collects the win count reward from the backend and shows it in the rewards dialog; the
    /// collected signal follows once the backend answered.
    /// </summary>
    public class CollectWinCountRewardCommand : ICommand
    {
        public void Execute()
        {
            var context = new RewardsDialogContext
            {
                IntroSetup = new RewardIntroSetup(EConditionType.WIN_COUNT_REWARD),
                RewardPromise = CollectWinCountRewardBackendRequest.SendRequest(true)
                    .Then((Reward reward) =>
                    {
                        GlobalContext.GetSignal<WinCountRewardCollectedSignal>().Dispatch(reward);
                    })
                    .Catch((Exception ex) =>
                    {
                        // The failure is handled here, so the promise given to the dialog settles
                        // after the failure is reported instead of passing the exception on. The
                        // reward itself reaches listeners only through the signal.
                        GlobalContext.GetSignal<BackendRequestFailedSignal>().Dispatch<CollectWinCountRewardBackendRequest>(ex);
                    })
            };

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(context);
        }
    }
}
