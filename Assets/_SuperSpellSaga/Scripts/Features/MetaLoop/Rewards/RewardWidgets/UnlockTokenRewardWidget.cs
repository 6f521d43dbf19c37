/*
 * Shows the unlock tokens earned by converting spells, in a single animated currency cell.
 * SetConversionRequest creates the token reward from the service's estimate and starts the
 * conversion; the real amount then replaces the estimate and is added to the shared reward and
 * profile state. After ShowRewards creates the cell, an animator event starts a coroutine that
 * moves through Presenting, PresentingFinished and WaitingForClick. A tap then hides the panel,
 * and leaving Hide destroys the cell and calls Finish. Because SetRewards clears the token reward,
 * the calls must come in the order SetRewards, SetConversionRequest, ShowRewards.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets
{
    using System;
    using System.Collections;
    using Assets._SuperSpellSaga.Scripts.Features.SpellConversion;
    using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
    using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
    using DG.Tweening;
    using GameUtilities.Communication.Registries.impl;
    using Galbezo.Scripts.Logger;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityUtilities.Animation;
    using UnityUtilities.Animation.AnimationEvents.Helpers;
    using Object = UnityEngine.Object;

    public class UnlockTokenRewardWidget : 
        RewardWidget<SimpleValueReward>, IPointerDownHandler
    {
        private readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(UnlockTokenRewardWidget));

        [SerializeField]
        private CurrencyRewardCell cellPrefab;

        [SerializeField]
        private Transform cellContainer;

        [SerializeField]
        private Animator animator;

        /// <summary>
        /// Number of seconds a presentation must run before a tap can hide it.
        /// </summary>
        [SerializeField]
        private float minPresentationTime = 1.0f;

        /// <summary>
        /// Number of seconds the cell takes to scale down to zero in the animated outro.
        /// </summary>
        [SerializeField]
        private float hideDuration = 0.5f;

        [NonSerialized]
        private EShowStates currentState;

        /// <summary>
        /// Set when the presentation was fast-forwarded. WaitForClick then jumps Hide to its end
        /// instead of scaling the cell out.
        /// </summary>
        private bool skipOutro;

        private CurrencyRewardCell cell;

        private SimpleValueReward tokenReward;

        #region Method

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            this.animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, AnimatorParameters.HideState, this.OnHidden);
        }

        public void SetConversionRequest(SpellConversionRequest request)
        {
            SpellConversionService service = GlobalContext.GetService<SpellConversionService>();

            int unlockTokens = service.GetUnlockTokens(request);
            // The estimate gives ShowRewards a non-null reward right away, before the conversion
            // response arrives.
            this.tokenReward = new SimpleValueReward
            {
                RewardType = ERewardType.UNLOCK_TOKENS,
                Value = unlockTokens,
                WasExtendedMatchReward = false
            };

            service.ConvertSpells(request, false)
                .Then(
                    rewardResponse =>
                        {
                            SimpleValueReward unlockTokenReward = rewardResponse.GetReward<SimpleValueReward>(
                                ERewardType.UNLOCK_TOKENS);

                            // Add UNLOCK_TOKEN reward
                            if (this.cell != null)
                            {
                                // The response can arrive at any point in the presentation. The
                                // visible cell amount is updated only before presenting begins,
                                // while the stored value is replaced in every branch.
                                if (this.currentState == EShowStates.Showing ||
                                    this.currentState == EShowStates.None)
                                {
                                    this.cell.SetAmount(unlockTokenReward.Value);    
                                    this.tokenReward.Value = unlockTokenReward.Value;
                                }
                                else
                                {
                                    this.tokenReward.Value = unlockTokenReward.Value;
                                }
                            }
                            else
                            {
                                this.tokenReward.Value = unlockTokenReward.Value;
                            }
                            
                            // Appends the token reward to the shared reward and raises the
                            // profile's unlock token count by its Amount.
                            this.reward.Rewards.Add(unlockTokenReward);
                            this.reward.NewProfileState.UnlockTokens += unlockTokenReward.Amount;

                            this.LOGGER.LogInfo("Received {0} unlock tokens!", unlockTokenReward.Value);
                        })
                .Catch(
                    ex =>
                        {
                            this.LOGGER.LogError("Error while converting spells to tokens: {0}", ex);
                        });
        }

        public override void SetRewards(System.Collections.Generic.List<SimpleValueReward> rewards)
        {
            // Tokens come only from SetConversionRequest. After this call, ShowRewards finishes at
            // once unless a request is set in between.
            this.Clear();
            this.tokenReward = null;
        }

        private void Clear()
        {
            if (this.cell != null)
            {
                this.cell.transform.SetParent(null);
                Destroy(this.cell.gameObject);
            }
        }

        #endregion

        #region Interface

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            this.Step();
        }

        private void OnHidden()
        {
            this.Clear();
            this.Finish();
        }

        public override void Step()
        {            
            // A tap while waiting starts Hide from the beginning and sets Hiding, which ends the
            // WaitForClick loop on its next frame.
            if (this.currentState == EShowStates.WaitingForClick)
            {
                this.animator.Play(AnimatorParameters.HideState, 0);
                this.currentState = EShowStates.Hiding;
                return;
            }
            else if (this.currentState == EShowStates.Showing)
            {
                // During the show animation, a tap jumps Show to its end and then falls through to
                // the Presenting branch below.
                this.animator.Play(AnimatorParameters.ShowState, 0, 0.999f);
                this.currentState = EShowStates.Presenting;
            }

            if (this.currentState == EShowStates.Presenting)
            {
                // Replaces the running presentation: it stops the coroutines, shows Idle and the
                // final amount at once, and restarts the minimum wait with the outro marked as
                // skipped. A tap in PresentingFinished matches no branch and is ignored until that
                // wait ends.
                this.StopAllCoroutines();
                this.animator.Play(AnimatorParameters.IdleState, 0);
                this.cell.ShowInstant(this.tokenReward);
                this.StartCoroutine(this.WaitForClick());
                this.skipOutro = true;
            }

            if (this.currentState == EShowStates.Hiding)
            {
                // Reached only on later taps, because the WaitingForClick branch returns early. It
                // jumps Hide to its end so OnHidden fires.
                this.animator.Play(AnimatorParameters.HideState, 0, 0.999f);
            }
        }

        #endregion

        // Animator Event
        public void AnimatorEvent_ShowReward()
        {
            // Called by an animation event. Stopping first keeps only one presentation coroutine
            // running.
            this.StopAllCoroutines();
            this.StartCoroutine(this.PresentRewards());
        }

        #region States

        protected override void ShowRewards()
        {
            if (this.tokenReward == null)
            {
                // With no token reward, the widget finishes at once without showing anything.
                this.currentState = EShowStates.Hiding;
                this.Finish();
            }
            else
            {
                this.skipOutro = false;
                this.currentState = EShowStates.Showing;
                this.cell = Instantiate(this.cellPrefab, this.cellContainer, false);
                this.animator.SetBool(AnimatorParameters.IsVisible, true);
            }            
        }

        private IEnumerator PresentRewards()
        {
            if (this.currentState == EShowStates.Showing)
            {
                this.currentState = EShowStates.Presenting;

                yield return null;
                
                this.StartCoroutine(this.cell.ShowReward(this.tokenReward));
                // The cell's own presentation runs alongside, while WaitForClick starts the
                // minimum display time.
                yield return this.StartCoroutine(this.WaitForClick());
            }
        }

        private IEnumerator WaitForClick()
        {
            this.currentState = EShowStates.PresentingFinished;
            yield return new WaitForSeconds(this.minPresentationTime);
            this.currentState = EShowStates.WaitingForClick;
            // Polls each frame until Step moves the state to Hiding.
            while (this.currentState != EShowStates.Hiding)
            {
                yield return null;
            }

            if (this.skipOutro)
            {
                this.animator.Play(AnimatorParameters.HideState, 0, 0.999f);
            }
            else
            {
                // The animated outro shrinks the cell with DOTween over hideDuration, waits that
                // long, then clears IsVisible.
                this.cell.transform.DOScale(Vector3.zero, this.hideDuration);
                yield return new WaitForSeconds(this.hideDuration);
                this.animator.SetBool(AnimatorParameters.IsVisible, false);                
            }
        }

        #endregion

        #region Nested types

        private static class AnimatorParameters
        {
            public static readonly int ShowState = Animator.StringToHash("Show");
            public static readonly int HideState = Animator.StringToHash("Hide");

            public static readonly int BurnState = Animator.StringToHash("Burn");
            public static readonly int IdleState = Animator.StringToHash("Idle");

            public static readonly int IsVisible = Animator.StringToHash("IsVisible");
        }

        private enum EShowStates
        {
            None,
            Showing,
            Presenting,
            PresentingFinished,
            WaitingForClick,
            Hiding
        }

        #endregion
    }
}
