/*
 * Base for reward intro widgets. PlayIntro stores a completion callback and starts the subclass's
 * Play, and the subclass calls OnFinished when it is done. OnFinished shrinks the widget to zero
 * scale and invokes the callback. The generic variant casts the setup to its concrete type and
 * forwards it to a typed Setup overload.
 */
using System;
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public abstract class RewardIntro : AWidget
    {
        private Action finishedCallback;

        public virtual void Setup(IRewardIntroSetup setup)
        {
        }

        public void PlayIntro(Action finishedCallback)
        {
            this.finishedCallback = finishedCallback;
            Play();
        }

        protected abstract void Play();
        public virtual void Hide()
        {
        }

        protected void OnFinished()
        {
            transform.localScale = Vector3.zero;
            finishedCallback.TryInvoke();
        }
    }

    public abstract class RewardIntro<T> : RewardIntro where T : IRewardIntroSetup
    {
        public sealed override void Setup(IRewardIntroSetup setup)
        {
            base.Setup(setup);
            // The cast throws if the setup passed in is not a T.
            Setup((T) setup);
        }

        protected virtual void Setup(T setup)
        {
        }
    }
}
