/*
 * Shows a cooldown's remaining time as localized text with units, and falls back to a configurable
 * no-cooldown text. While enabled and holding a cooldown, the widget subscribes to its started,
 * updated and finished events, and each event rewrites the label. SetCooldown swaps the tracked
 * cooldown after dropping the previous subscription. ClearCooldown and widget destruction drop the
 * subscription and show the fallback text.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Components
{
    public class CooldownWidget : AWidget
    {
        [SerializeField]
        private LocalizedTextComponent timerTxt;
        
        private Cooldown cooldown;
        /// <summary>
        /// Defaults to EmptyText.Instance until SetNoCooldownText is called.
        /// </summary>
        private ILocalizedText noCooldownText = EmptyText.Instance;
        /// <summary>
        /// A single timer text object is created in InitializeWidget and reused; each event only
        /// changes its duration.
        /// </summary>
        private LocalizedTimerWithUnits timerText;

        #region AWidget

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            timerText = new LocalizedTimerWithUnits(TimeSpan.Zero);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            ClearCooldown();
        }

        #endregion

        #region public methods

        /// <summary>
        /// The subscription follows the enabled state, so a disabled widget stops updating and
        /// subscribes to the same cooldown again when re-enabled.
        /// </summary>
        private void OnEnable()
        {
            RegisterAtCooldown();
        }

        private void OnDisable()
        {
            UnregisterFromCooldown();
        }

        public void SetNoCooldownText(ILocalizedText text)
        {
            noCooldownText = text;
            
            // While a cooldown is running, the new text is only stored; it shows once the cooldown
            // finishes or is cleared.
            if ((cooldown == null) || (!cooldown.HasCooldown))
            {
                timerTxt.SetText(noCooldownText);
            }
        }

        public void SetMaximalUnitCount(int unitCount)
        {
            timerText.SetMaximalUnitCount(unitCount);
        }
        
        public void SetCooldown(Cooldown cooldown)
        {
            // Unsubscribing first stops the previous cooldown's events from still writing into the
            // label.
            ClearCooldown();

            if (cooldown != null)
            {
                this.cooldown = cooldown;
                RegisterAtCooldown();

                // Shows the current remaining time at once instead of waiting for the next update
                // event.
                if (cooldown.HasCooldown)
                {
                    OnCooldownUpdated(cooldown.TimeLeft);
                }
                else
                {
                    timerTxt.SetText(noCooldownText);
                }
            }
            else
            {
                // A null cooldown leaves the widget in the same state as clearing it.
                timerTxt.SetText(noCooldownText);
            }
        }

        #endregion

        #region private methods

        public void ClearCooldown()
        {
            UnregisterFromCooldown();
            this.cooldown = null;
            timerTxt.SetText(noCooldownText);
        }
        
        private void RegisterAtCooldown()
        {
            if (this.cooldown != null)
            {
                this.cooldown.OnStarted += OnCooldownStarted;
                this.cooldown.OnUpdated += OnCooldownUpdated;
                this.cooldown.OnFinished += OnCooldownFinished;
            }
        }

        private void UnregisterFromCooldown()
        {
            if (this.cooldown != null)
            {
                this.cooldown.OnStarted -= OnCooldownStarted;
                this.cooldown.OnUpdated -= OnCooldownUpdated;
                this.cooldown.OnFinished -= OnCooldownFinished;
            }
        }

        private void OnCooldownStarted()
        {
            timerText.SetDuration(cooldown.TimeLeft);
            timerTxt.SetText(timerText);
        }

        private void OnCooldownUpdated(TimeSpan remaining)
        {
            // The remaining argument is not used; the duration is read from cooldown.TimeLeft, as
            // in OnCooldownStarted.
            timerText.SetDuration(cooldown.TimeLeft);
            timerTxt.SetText(timerText);
        }

        private void OnCooldownFinished()
        {
            timerTxt.SetText(noCooldownText);
        }
        
        #endregion
    }
}
