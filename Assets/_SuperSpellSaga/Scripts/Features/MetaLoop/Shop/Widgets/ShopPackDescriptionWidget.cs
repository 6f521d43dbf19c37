/*
 * Shows a shop package's name, description, badge, unlock icon and an optional lifetime countdown,
 * each block toggled through its parent object. Setup fills the texts and passes the package state
 * to SetTimer. SetTimer subscribes to the lifetime timer, the expiry event and the maximum shown
 * lifetime, but only for purchasable packages that have a lifetime. Each tick reruns UpdateState,
 * which toggles the timer block only when its visibility flips and refreshes the countdown text.
 * RemoveTimer undoes the subscriptions and hides the timer; it runs on re-setup, on expiry and on
 * destruction.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using System;
using UnityEngine;
using UnityUtilities.UI.impl;

#pragma warning disable 649

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
    public sealed class ShopPackDescriptionWidget : AWidget
    {
        [SerializeField]
        private UILayouter layouter;
        [SerializeField] //"Pack description" block with description text
        private LocalizedTextComponent offerInfo;
        [SerializeField] //"Pack description" block with title text
        private LocalizedTextComponent offerName;
        [SerializeField] //"Pack description" block with badge text
        private LocalizedTextComponent offerBadge;
        [SerializeField] //"Pack description" block with timer text
        private LocalizedTextComponent offerTimer;
        [SerializeField]//"pack description" containing name, desc,...
        private GameObject offerInfoParent;
        [SerializeField]//"pack description" containing name, desc,...
        private GameObject offerNameParent;
        [SerializeField]//"pack description" containing name, desc,...
        private GameObject offerBadgeParent;
        [SerializeField]//"pack description" containing name, desc,...
        private GameObject offerTimerParent;
        [SerializeField]
        private GameObject unlockIcon;
        
        /// <summary>
        /// A single timer text instance is reused for every tick; UpdateState changes its duration
        /// and assigns it again.
        /// </summary>
        private readonly LocalizedTimerWithUnits localizedTimer = new LocalizedTimerWithUnits(TimeSpan.Zero, 2);

        private ShopPackageState state;
        /// <summary>
        /// Last visibility applied to the timer block, so a relayout happens only when that
        /// visibility changes.
        /// </summary>
        private bool isTimerVisible;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            
            offerNameParent?.SetActive(false);
            offerInfoParent?.SetActive(false);
            offerBadgeParent?.SetActive(false);
            offerTimerParent?.SetActive(false);
            unlockIcon?.SetActive(false);
            isTimerVisible = false;
        }

        protected override void DestroyWidget()
        {
            RemoveTimer();
            
            base.DestroyWidget();
        }

        private void SetTimer(ShopPackageState state)
        {
            RemoveTimer();
            // The state is stored even when the method returns early, so a later RemoveTimer can
            // clear it.
            this.state = state;
            
            // No countdown is set up for a missing state, a package without a lifetime, or a
            // package that is not currently purchasable. The timer block stays hidden, as
            // RemoveTimer left it.
            if (state == null
                || !state.HasLifetime
                || state.GetState() != EPackageState.Purchaseable)
            {
                return;
            }
            
            state.LifeTimer.OnUpdated += UpdateLifetime;
            state.OnExpire += OnExpired;
            state.MaxShownLifetime.Subscribe(OnShownLifetimeChanged);
            
            UpdateState();
            Relayout();
        }

        public void Setup(ShopPackageDescription context, ShopPackageState state)
        {
            SetNameText(context.Name.HasValue ? context.Name.Create() : null);
            SetDescText(context.Description.HasValue ? context.Description.Create() : null);
            // The badge is shown only for purchasable packages, and the state is read only when
            // Extra has a value. Later state changes do not re-evaluate the badge, but expiry
            // clears it.
            SetBadgeText((context.Extra.HasValue && (state.GetState() == EPackageState.Purchaseable)) ? context.Extra.Create() : null);
            SetUnlock(false);
            SetTimer(state);
        }

        /// <summary>
        /// Sets and if needed shows badge text
        /// </summary>
        /// <param name="text"></param>
        public void SetBadgeText(ILocalizedText text)
        {
            offerBadgeParent?.SetActive(text != null);
            offerBadge?.SetText(text);
        }
        
        public void SetNameText(ILocalizedText text)
        {
            offerNameParent?.SetActive(text != null);
            offerName?.SetText(text);
            Relayout();
        }
        
        public void SetDescText(ILocalizedText text)
        {
            offerInfoParent?.SetActive(text != null);
            offerInfo?.SetText(text);
            Relayout();
        }
        
        public void SetUnlock(bool hasUnlock)
        {
            unlockIcon?.SetActive(hasUnlock);
        }

        private void OnExpired()
        {
            RemoveTimer();
            // An expired offer loses both its countdown and its badge.
            SetBadgeText(null);
        }
        
        public void Relayout()
        {
            layouter.Relayout();
        }

        private void UpdateLifetime(TimeSpan timeSpan)
        {
            UpdateState();
        }

        private void UpdateState()
        {
            // ShowLifetime is checked again on every tick and on each MaxShownLifetime change, so
            // the block can appear or disappear while the timer runs.
            var is_visible = state.ShowLifetime;
            if (is_visible != isTimerVisible)
            {
                isTimerVisible = is_visible;
                offerTimerParent?.SetActive(is_visible);
                Relayout();
            }

            if (is_visible)
            {
                // offerTimer is used here without a null check, so a widget that shows lifetimes
                // needs it assigned.
                localizedTimer.SetDuration(state.LifeTimer.TimeLeft);
                offerTimer.SetText(localizedTimer);
            }
        }

        private void OnShownLifetimeChanged(int prev, int now)
        {
            UpdateState();
        }

        public void RemoveTimer()
        {
            if (state != null)
            {
                state.MaxShownLifetime.Unsubscribe(OnShownLifetimeChanged);
                state.LifeTimer.OnUpdated -= UpdateLifetime;
                state.OnExpire -= OnExpired;
                state = null;
            }

            // Runs even when there is no state, so repeated RemoveTimer calls just hide the block
            // again and relayout.
            offerTimerParent?.SetActive(false);
            isTimerVisible = false;
            Relayout();
        }
    }
}
