/*
 * Plays the fragment-gain animation on the skin details view. Animate resets the shown count to
 * the previous value, dispatches a credits currency animation and asks the fragment widget to add
 * the received fragments. Each FragmentAddedEvent raises the displayed count by one, and
 * AddingFinishedEvent runs the caller's callback. Start both creates the animation state and
 * attaches the listeners, so Animate must not be called before Start has run.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine;
using UnityEngine.Events;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection
{
    public class SkinDetailsAnimator : MonoBehaviour
    {
        [SerializeField] private SkinFragmentWidget fragmentWidget;
        [SerializeField] private SkinDetailsWidget detailsWidget;

        private AnimationData animationData;

        private void Start()
        {
            animationData = new AnimationData();

            fragmentWidget.FragmentAddedEvent.AddListener(OnFragmentAdded);
            fragmentWidget.AddingFinishedEvent.AddListener(OnAddingFinished);
        }

        private void OnAddingFinished()
        {
            animationData.Callback?.Invoke();
        }

        public void Animate(int previousFragments, int receivedFragments, int previousCredits, int newCredits, Action callback)
        {
            // Any running animation is stopped first, so a late event from it cannot change the
            // new count.
            StopAnimations();

            detailsWidget.SetFragments(previousFragments);

            animationData.ReceivedFragments = receivedFragments;
            animationData.PreviousFragments = previousFragments;
            animationData.PreviousRunes = previousCredits;
            // The counter starts at the previous value. With 3 previous and 2 received fragments,
            // the text shows 3, then 4 and 5 as the two add events arrive.
            animationData.CurrentFragments = animationData.PreviousFragments;
            animationData.Callback = callback;
            
            var currencyAnimationData = CurrencyAnimationData.CreateStatic()
                .Add(CurrencyAnimationEntry.Create(ERewardType.CREDITS, newCredits, newCredits >= previousCredits));
            
            GlobalContext.GetSignal<AnimateCurrencyCollectionSignal>().Dispatch(currencyAnimationData);

            fragmentWidget.AddFragments(animationData.ReceivedFragments);
        }

        public void StopAnimations()
        {
            StopAllCoroutines();
            fragmentWidget.Stop();
        }

        private void OnFragmentAdded()
        {
            animationData.CurrentFragments++;
            detailsWidget.SetFragments(animationData.CurrentFragments);
        }

        private class AnimationData
        {
            public int PreviousFragments;
            public int PreviousRunes;
            public int CurrentFragments;
            public int ReceivedFragments;

            public Action Callback;
        }
    }
}
