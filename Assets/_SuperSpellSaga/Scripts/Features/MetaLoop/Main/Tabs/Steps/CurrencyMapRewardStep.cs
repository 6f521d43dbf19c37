/*
 * Starts one currency collection animation from a map position for every currency whose amount
 * changed, then counts down a fixed duration. StartStep builds the animation data and dispatches
 * it once. UpdateStep subtracts deltaTime and reports Finished when the remaining time reaches
 * zero or below. Skip only returns true and leaves the dispatched animation as it is.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Steps
{
    public class CurrencyMapRewardStep : ISequenceStep
    {
        private readonly Config config;
        private readonly Data data;

        private float remainingTime;

        public CurrencyMapRewardStep(Config config, Data data)
        {
            this.config = config;
            this.data = data;
        }

        public void StartStep()
        {
            // The countdown is reset here, so a restarted step waits the full Duration again.
            remainingTime = config.Duration;

            // The flow starts at the position the getter returns when the step starts.
            var animationData = CurrencyAnimationData.CreateFlow(data.SourcePositionGetter.GetPosition());
            // Unchanged currencies are left out; the new total is passed along with whether it is
            // a gain. A rise from 100 to 150 adds 150 with true, and a drop from 150 to 100 adds
            // 100 with false.
            if (data.NewSoftCurrency != data.PreviousSoftCurrency)
            {
                animationData.Add(ERewardType.SOFT_CURRENCY, data.NewSoftCurrency, data.NewSoftCurrency >= data.PreviousSoftCurrency);
            }

            if (data.NewHardCurrency != data.PreviousHardCurrency)
            {
                animationData.Add(ERewardType.HARD_CURRENCY, data.NewHardCurrency, data.NewHardCurrency >= data.PreviousHardCurrency);
            }

            if (data.NewCredits != data.PreviousCredits)
            {
                animationData.Add(ERewardType.CREDITS, data.NewCredits, data.NewCredits >= data.PreviousCredits);
            }

            if (data.NewUnlockTokens != data.PreviousUnlockTokens)
            {
                animationData.Add(ERewardType.UNLOCK_TOKENS, data.NewUnlockTokens, data.NewUnlockTokens >= data.PreviousUnlockTokens);
            }

            // Dispatched even when no currency changed, in which case the data holds no entries.
            GlobalContext.GetSignal<AnimateCurrencyCollectionSignal>().Dispatch(animationData);
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            remainingTime -= deltaTime;
            // With Duration 1.5 and frames of 0.5 seconds, the third call leaves 0 and returns
            // Finished.
            return remainingTime > 0 ? EStepStates.Running : EStepStates.Finished;
        }

        public bool Skip()
        {
            return true;
        }

        [Serializable]
        public class Config
        {
            /// <summary>
            /// Seconds the step stays Running after the animation is dispatched.
            /// </summary>
            public float Duration;
        }

        [Serializable]
        public class Data
        {
            /// <summary>
            /// Gives the world position the currency flow starts from.
            /// </summary>
            public MapRewardStepPositionGetter SourcePositionGetter;

            public int PreviousSoftCurrency;
            public int NewSoftCurrency;
            public int PreviousHardCurrency;
            public int NewHardCurrency;
            public int PreviousCredits;
            public int NewCredits;
            public int PreviousUnlockTokens;
            public int NewUnlockTokens;
        }
    }
}
