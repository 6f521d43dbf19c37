/*
 * Keeps a shown amount and a target amount for a widget. SetAmount jumps both to a value at once.
 * AnimateAmount instead queues the difference from the previous target on a NumberInterpolator,
 * and Update adds the interpolator's per-frame deltas to the shown value. Subclasses render the
 * float through UpdateText.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Math;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    /// <summary>
    /// Base class for widgets which have an amount value which can be animated.
    /// </summary>
    public abstract class AmountWidget : AWidget
    {
        private NumberInterpolator amountInterpolator;

        /// <summary>
        /// The shown value, which can be fractional while an animation is running.
        /// </summary>
        private float currentAmount;
        /// <summary>
        /// The last requested target, which AnimateAmount uses as the base for its next delta.
        /// </summary>
        private int currentTargetAmount;

        public bool IsInTransition => amountInterpolator.IsRunning;

        #region AWidget

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            
            amountInterpolator = new NumberInterpolator();
        }

        protected virtual void Update()
        {
            if (amountInterpolator.IsRunning)
            {
                float delta = amountInterpolator.GetDelta(Time.deltaTime);
                currentAmount += delta;
                UpdateText(currentAmount);
            }
        }
        
        #endregion

        public void SetAmount(int amount)
        {
            // Stopping the interpolator discards pending deltas, so they cannot push the shown
            // value away from the new amount.
            amountInterpolator.Stop();
            currentAmount = amount;
            currentTargetAmount = amount;
            UpdateText(currentAmount);
        }
        
        public void AnimateAmount(int targetAmount, float duration)
        {
            if (duration > 0)
            {
                // The delta is taken from the last target, not from the shown value, so calls
                // stack: starting from 100, animating to 150 and then to 120 queues +50 and then
                // -30, and repeating a target queues 0.
                float delta = targetAmount - currentTargetAmount;
                currentTargetAmount = targetAmount;
                
                amountInterpolator.AddAnimation(delta, duration);
            }
            else
            {
                // A zero or negative duration falls back to an instant set.
                SetAmount(targetAmount);
            }
        }

        #region private methods

        protected abstract void UpdateText(float amount);
        
        #endregion
    }
}
