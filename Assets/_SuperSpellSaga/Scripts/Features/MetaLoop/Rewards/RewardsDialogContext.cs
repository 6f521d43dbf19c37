/*
 * Carries the options RewardsDialog reads on open and on context change: the intro setup, the
 * reward promise, the two callbacks and whether to close once presentation ends.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using RSG;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards
{
    public class RewardsDialogContext : IDialogContext
    {
        public IRewardIntroSetup IntroSetup;
        public IPromise<Reward> RewardPromise;
        public Action PresentationFinishedCallback;
        public bool CloseAutomatically = true;
        public Action DialogClosedCallback;
    }
}
