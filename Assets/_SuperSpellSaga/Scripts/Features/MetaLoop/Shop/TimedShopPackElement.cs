/*
 * Drives a shop tile for a pack that goes on cooldown after it is collected. SetShopPackage fills
 * in the name, icon, price and category, and OnCollected and OnCollectable then switch the tile
 * between its cooldown view and its buyable view. Both views share a lazily created CooldownTimer
 * whose observable TimeLeft pushes each change into UpdateTimer. UpdateTimer refreshes the
 * countdown text and, once the time reaches zero, returns the tile to the collectable view. Buy
 * checks the same timer and refuses purchases while it runs.
 */
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Assets._SuperSpellSaga.Scripts.Meta;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public class TimedShopPackElement : ShopPackElement
    {
        public EShopPackageCategory Category;
        
        public GameObject CollectedOverlayGameObject;
        
        public TMPro.TextMeshProUGUI TimerText;

        private CooldownTimer cooldownTimer;
        /// <summary>
        /// Created on first access, so OnCollectable, Buy or the currency toggle can query the
        /// timer before any cooldown has started.
        /// </summary>
        private CooldownTimer CooldownTimer => cooldownTimer ?? (cooldownTimer = new CooldownTimer());

        public override void SetShopPackage(IShopPackage shopPackage)
        {
            base.SetShopPackage(shopPackage);

            if(shopPackage != null)
            {
                packageType = shopPackage.MetaInfo.Category;
                
                SetInfoText(shopPackage);

                SetOfferName(new LocalizedText(shopPackage.LocaName));

                itemImage.sprite = shopPackage.Icon;
                itemImage.enabled = shopPackage.Icon != null;
                
                // Rect.zero means no adjustment; otherwise the offset's position and size are
                // added to the image's current anchored position and size.
                if (shopPackage.IconOffset != Rect.zero)
                {
                    var rectTransform = itemImage.rectTransform;
                    rectTransform.anchoredPosition += shopPackage.IconOffset.position;
                    rectTransform.sizeDelta += shopPackage.IconOffset.size;
                }

                OfferPrice.SetText(shopPackage.Cost);

                ToggleCurrencyIcon();
            }
        }

        protected void SetOfferName(ILocalizedText name)
        {
            OfferName.SetText(name);
        }

        private void ToggleCurrencyIcon()
        {
            if (currencyIcon != null)
            {
                // The icon shows for any ShopPackageDefinition, or for an ad reward only while no
                // cooldown runs; for example an AdReward pack with a running timer hides it.
                bool shouldShowCurrency = ShopPackage is ShopPackageDefinition ||
                                          (packageType == EShopPackageCategory.AdReward && !CooldownTimer.IsRunning);
                currencyIcon.SetActive(shouldShowCurrency);
            }
        }

        public void OnCollectable()
        {
            if (OfferPrice != null)
            {
                OfferPrice.gameObject.SetActive(true);
            }
            
            CollectedOverlayGameObject.SetActive(false);

            CooldownTimer.Stop();
            
            ToggleCurrencyIcon();
        }

        public void OnCollected(int timeLeft)
        {
            if (OfferPrice != null)
            {
                OfferPrice.gameObject.SetActive(false);
            }
            
            CollectedOverlayGameObject.SetActive(true);

            // The observable is built and subscribed once, so repeated OnCollected calls restart
            // the timer without adding duplicate UpdateTimer subscriptions.
            if (CooldownTimer.TimeLeft == null)
            {
                CooldownTimer.TimeLeft = new Observable<float>();
                CooldownTimer.TimeLeft.Subscribe(UpdateTimer);
            }
            
            CooldownTimer.Start(timeLeft);
            
            ToggleCurrencyIcon();
        }

        private void UpdateTimer(float oldValue, float newValue)
        {
            TimerText.SetLocalizedText(CooldownTimer.LocalizedTime);
            // Reaching zero ends the cooldown here and switches the tile back to the collectable
            // view without any outside call.
            if (newValue <= 0)
            {
                CooldownTimer.Stop();
                OnCollectable();
            }
        }

        protected void OnDestroy()
        {
            if (CooldownTimer.TimeLeft != null)
            {
                CooldownTimer.TimeLeft.Unsubscribe(UpdateTimer);
            }
            cooldownTimer.Stop();
        }

        protected override void Buy()
        {
            if(ShopPackage != null && GlobalContext.GetService<NetworkService>().InternetReachable(true, false))
            {
                // A pack still on cooldown shows a toast instead of dispatching a purchase.
                if (CooldownTimer.IsRunning)
                {
                    var vo = new ToastVO(new LocalizedText("label_shop_itemOnCooldown"));
                    GlobalContext.GetSignal<ShowToastSignal>().Dispatch(vo);
                    return;
                }
                GlobalContext.GetSignal<BuyShopPackageSignal>().Dispatch(ShopPackage);
            }
        }
    }
}
