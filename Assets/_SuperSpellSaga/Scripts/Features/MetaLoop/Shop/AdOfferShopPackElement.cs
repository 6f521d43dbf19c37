/*
 * A shop tile for an ad-backed offer that switches between a collectable state and a cooldown
 * countdown. SetShopPackage picks reward visuals from the definition's first reward. It then
 * either shows the collect state or starts a CooldownTimer for the offer's remaining time. Timer
 * ticks refresh the label and end the cooldown at zero. Watch-versus-collect wording and icons
 * follow AdService and are re-checked on every premium score change. A tap dispatches the buy
 * signal only when there is a reward, internet is reachable and no cooldown is running. A running
 * cooldown shows a toast instead.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Meta;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public class AdOfferShopPackElement : AWidget
    {
        [SerializeField]
        private LocalizedTextComponent packageNameTxt = null;
        [SerializeField]
        private LocalizedTextComponent timerTxt = null;
        [SerializeField]
        private LocalizedTextComponent collectTxt = null;

        [SerializeField]
        private GameObject cooldownVisuals = null;

        [SerializeField]
        private GameObject collectableVisuals = null;

        [SerializeField]
        private Button button = null;

        [SerializeField]
        private GameObject collectableWatchIcon = null;

        [SerializeField]
        private Image cooldownWatchIcon = null;

        [SerializeField]
        private Sprite watchIcon = null;

        [SerializeField]
        private Sprite checkIcon = null;

        /// <summary>
        /// Maps a reward type to the GameObject that displays it and the localization key used for
        /// the package name.
        /// </summary>
        [Serializable]
        private class RewardEntry
        {
            public ERewardType RewardType;
            public GameObject Visuals;
            public string NameKey;
        }

        [SerializeField]
        private List<RewardEntry> entries = null;

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AdOfferShopPackElement));

        private AdOfferShopPackage shopPackage;
        private CooldownTimer cooldownTimer;

        /// <summary>
        /// Creates the timer that the cooldown methods rely on, so this must run before
        /// SetShopPackage. The premium score subscription made here is removed in OnDestroy.
        /// </summary>
        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            cooldownTimer = new CooldownTimer();
            button.onClick.AddListener(OnCollect);

            UpdateVisuals();
            GlobalContext.GetModel<IGameState>().User.PremiumScore.Subscribe(OnPremiumScoreUpdated);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            GlobalContext.GetModel<IGameState>().User.PremiumScore.Unsubscribe(OnPremiumScoreUpdated);
            // Stops any running countdown together with the widget.
            cooldownTimer.Stop();
        }

        public void SetShopPackage(AdOfferShopPackage package)
        {
            shopPackage = package;

            UpdateRewardVisuals(package.Reward);
            UpdateVisuals();

            // Zero or negative time left shows the collect state at once; a TimeLeft of 90 instead
            // starts the countdown at 90.
            if (package.Offer.TimeLeft <= 0)
            {
                StopCooldown();
            }
            else
            {
                StartCooldown(package.Offer.TimeLeft);
            }
        }

        private void UpdateVisuals()
        {
            // When watching is required, the watch icon and watch label are shown and the cooldown
            // icon uses watchIcon. Otherwise the icon is hidden, the collect label is used and the
            // cooldown icon becomes checkIcon.
            bool requiresWatch = GlobalContext.GetService<AdService>().IsAdWatchingRequired();
            if (requiresWatch)
            {
                collectableWatchIcon.SetActive(true);
                collectTxt.SetText(new LocalizedText("label_shop_ads_watch"));
                cooldownWatchIcon.sprite = watchIcon;
            }
            else
            {
                collectableWatchIcon.SetActive(false);
                collectTxt.SetText(new LocalizedText("label_shop_ads_collect"));
                cooldownWatchIcon.sprite = checkIcon;
            }
        }

        private void StopCooldown()
        {
            // Removes the tick handler before stopping, so a stopped timer no longer drives
            // OnCooldownUpdated; the null check covers a timer whose TimeLeft is unset.
            if (cooldownTimer.TimeLeft != null)
            {
                cooldownTimer.TimeLeft.Unsubscribe(OnCooldownUpdated);
            }

            cooldownTimer.Stop();
            UpdateState(true);
        }

        private void StartCooldown(int timeLeft)
        {
            // Stopping first removes the previous tick subscription before a new one is added
            // below. The collect state it sets is immediately replaced by UpdateState(false).
            if (cooldownTimer.IsRunning)
            {
                StopCooldown();
            }

            UpdateState(false);
            cooldownTimer.Start(timeLeft);
            // Subscribes only after Start, and sets the label right away instead of waiting for
            // the first tick.
            cooldownTimer.TimeLeft.Subscribe(OnCooldownUpdated);
            timerTxt.SetText(cooldownTimer.LocalizedTime);
        }

        private void UpdateRewardVisuals(RewardDefinition reward)
        {
            foreach (RewardEntry entry in entries)
            {
                entry.Visuals.SetActive(false);
            }

            // Clearing first means a missing reward, empty list or unmatched type leaves no stale
            // name from an earlier package.
            packageNameTxt.SetText(EmptyText.Instance);
            if (reward != null)
            {
                ERewardType? mainRewardType = GetMainRewardType(reward);
                if (mainRewardType != null)
                {
                    // If several entries share a reward type, only the first is shown.
                    RewardEntry visualEntry = entries.Find(inList => inList.RewardType == mainRewardType.Value);
                    if (visualEntry != null)
                    {
                        visualEntry.Visuals.SetActive(true);
                        packageNameTxt.SetText(new LocalizedText(visualEntry.NameKey));
                    }
                    else
                    {
                        LOGGER.LogWarning("Visuals for Reward type not defined: {0}", mainRewardType.Value);
                    }
                }
                else
                {
                    LOGGER.LogWarning("RewardDefinition has no main reward: {0}", reward.Id);
                }
            }
        }

        /// <summary>
        /// The main reward is the first item of RewardList; null or empty lists return null, which
        /// leads to the warning above.
        /// </summary>
        private ERewardType? GetMainRewardType(RewardDefinition definition)
        {
            if ((definition.RewardList != null) && (definition.RewardList.Count > 0))
            {
                RewardPair mainRewardPair = definition.RewardList[0];
                return mainRewardPair.RewardType;
            }
            return null;
        }

        /// <summary>
        /// The two groups are always opposite: exactly one of collectable and cooldown visuals is
        /// active.
        /// </summary>
        private void UpdateState(bool collectable)
        {
            collectableVisuals.SetActive(collectable);
            cooldownVisuals.SetActive(!collectable);
        }

        private void OnCooldownUpdated(float prev, float cooldown)
        {
            // Any tick at or below zero ends the cooldown and switches to the collectable state.
            if (cooldown <= 0.0f)
            {
                StopCooldown();
            }
            else
            {
                timerTxt.SetText(cooldownTimer.LocalizedTime);
            }
        }

        private void OnCollect()
        {
            if (shopPackage != null)
            {
                // Without a reward or internet reachability the tap does nothing and gives no
                // feedback.
                if (shopPackage.Reward != null && GlobalContext.GetService<NetworkService>().InternetReachable())
                {
                    // During cooldown a tap only shows the on-cooldown toast.
                    if (cooldownTimer.IsRunning)
                    {
                        ToastVO toast = new ToastVO(new LocalizedText("label_shop_itemOnCooldown"));
                        GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toast);
                    }
                    else
                    {
                        GlobalContext.GetSignal<BuyShopPackageSignal>().Dispatch(shopPackage);
                    }
                }
            }
        }

        /// <summary>
        /// Both score values are ignored; the change only triggers a fresh check of whether
        /// watching is required.
        /// </summary>
        private void OnPremiumScoreUpdated(int prev, int newScore)
        {
            UpdateVisuals();
        }
    }
}
