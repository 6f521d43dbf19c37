/*
 * Runs the shop tab of the main dialog: it fills its category widgets with the packages from
 * ShopPackageService, keeps a tab badge counting collectable items, and animates rewards flying
 * from the clicked package to the HUD. InitializeWidget sets up the categories, subscribes to
 * signals and user-model events, and does the first fill; DestroyWidget removes exactly the same
 * subscriptions. Purchase and collection signals go through PrepareCollect or AnimateCollecting,
 * which either start particle and currency animations or push new totals straight to the HUD. The
 * isContentUpdateEnabled flag can pause rebuilds, and re-enabling it rebuilds at once. Public
 * Focus and Scroll helpers let other code scroll to a category and highlight the best matching
 * package.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Services;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta;
using Assets._SuperSpellSaga.Scripts.Meta.Ads;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.UI.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Meta.HeroKeys;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    /// <summary>
    /// Tab panel whose lifecycle overrides (visible, focused, invisible, initialize, destroy) are
    /// called by the MainDialogTabPanel base.
    /// </summary>
    public class ShopTabPanel : MainDialogTabPanel
    {
        /// <summary>
        /// Builder handed to every category in InitializeWidget, before any package is added.
        /// </summary>
        [SerializeField] private ShopPackElementBuilder shopPackBuilder;
        /// <summary>
        /// Flies hero-key particles from the collected package to HeroTabAttractionPivot.
        /// </summary>
        [SerializeField] private ParticleAttractorAnimator keysAnimator;
        /// <summary>
        /// Optional clip played when the key particles reach their target; null plays no sound.
        /// </summary>
        [SerializeField] private AAudioProvider keyArriveAudio;
        [SerializeField] private int keyParticleCount;
        /// <summary>
        /// Searched in list order by GetCategoryWidget, so the first widget with a given category
        /// wins.
        /// </summary>
        [SerializeField] private List<ShopPackCategoryWidget> categories;

        /// <summary>
        /// May be null, in which case ScrollToCategory does nothing.
        /// </summary>
        [SerializeField] private ScrollRectScroller scrollRectScroller;
        [SerializeField] private ScrollRectEx scrollRect;
        /// <summary>
        /// Hidden on initialize and pointed at a package by the Focus methods.
        /// </summary>
        [SerializeField] private RectTransformHighlighter highlighter;
        [SerializeField] private UILayouter layouter;

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ShopTabPanel));

        /// <summary>
        /// Ensures OpenedShopSignal fires once per stay on screen instead of on every focus; it is
        /// reset when the tab becomes invisible.
        /// </summary>
        private bool opened;
        /// <summary>
        /// While false, UpdateShopPackages ignores requests; see SetContentUpdateEnabled.
        /// </summary>
        private bool isContentUpdateEnabled = true;

        protected override void OnBecomeInvisible()
        {
            base.OnBecomeInvisible();

            // Clearing here lets the next focus dispatch OpenedShopSignal again.
            opened = false;
        }

        protected override void OnBecomeFocused()
        {
            base.OnBecomeFocused();

            if (!opened)
            {
                GlobalContext.GetSignal<OpenedShopSignal>().Dispatch();
                opened = true;
            }
        }

        public override EMainDialogTabs TabType => EMainDialogTabs.Shop;

        /// <summary>
        /// Creates the banderole on first access and caches it in the base field.
        /// </summary>
        public override BanderoleContext Banderole => banderole ?? (banderole = new BanderoleContext("label_banderole_shop"));

        /// <summary>
        /// Assigned from outside; it must be set before any reward with hero keys is animated,
        /// because AnimateCollecting reads its position without a null check.
        /// </summary>
        public Transform HeroTabAttractionPivot { get; set; }

        protected override void SetupTabBarButton(TabBarButton button)
        {
            base.SetupTabBarButton(button);
            // Sets the initial count without animation once the button exists.
            UpdateBadge(false);
        }

        /// <summary>
        /// Sums the collectable items into one badge number. Keys count as at most 1, each
        /// collectable idle reward adds 1, and ad offers are only counted once the user has left
        /// the first area. Example: keys ready, 2 idle rewards, 1 ad offer outside the first area
        /// gives 4, which is shown as "4"; a total of 0 hides the badge.
        /// </summary>
        public void UpdateBadge(bool animate)
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            var numBadges = 0;
            var service = GlobalContext.GetService<ShopUIService>();

            if (service.CanCollectKeys())
            {
                numBadges++;
            }

            numBadges += service.GetCollectableIdleRewardCount();

            if (user.AreaDefinitionId.Value != (int)GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea.Id)
            {
                numBadges += user.AdOffers.GetCollectableOfferCount();
            }

            // The cast assumes the tab button is a BadgeTabBarButton and throws
            // InvalidCastException otherwise.
            var badge = ((BadgeTabBarButton)TabBarButton).BadgeController.CollectBadge;

            if (numBadges > 0)
            {
                badge.SetText(new LocalizedNumber(numBadges, false));
                badge.SetAnimated(animate);
                badge.SetVisible(true);
            }
            else
            {
                badge.SetVisible(false);
            }
        }

        protected override void OnBecomeVisible()
        {
            base.OnBecomeVisible();

            // Specials upkeep only runs when a Specials widget exists and is a
            // SpecialOfferCategoryWidget.
            if (GetCategoryWidget(EShopPackageCategory.Specials) is SpecialOfferCategoryWidget specialsCategory)
            {
                // Expired offers are removed before the order is recomputed, so the widget only
                // reorders packages that are still valid.
                GlobalContext.GetService<ShopPackageService>().RemoveExpiredOffers();
                var dynamicPackageOrderChanged = GlobalContext.GetService<ShopPackageService>().UpdateDynamicPackageOrder();

                if (dynamicPackageOrderChanged)
                {
                    specialsCategory.UpdateOrder();
                }
            }

            // -------------------------------------
            // Re-layout
            // -------------------------------------
            layouter.Relayout();

            // Dispatches the hide-notifications signal for challenge notifications with a false
            // flag while the shop is shown.
            GlobalContext.GetSignal<HideIngameNotificationsSignal>().Dispatch(ENotificationType.Challenge, false);
        }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // Reset so a pause left over from an earlier lifetime cannot block the first fill
            // below.
            isContentUpdateEnabled = true;
            highlighter.Hide();

            foreach (var category in categories)
            {
                category.Setup(shopPackBuilder);
            }

            // Each listener added here has a matching RemoveListener in DestroyWidget; a handler
            // added without one would outlive the widget.
            GlobalContext.GetSignal<ReceivedBoughtShopPackageSignal>().AddListener(OnReceivedBoughtShopPackage);

            var user = GlobalContext.GetModel<IGameState>().User;

            GlobalContext.GetSignal<UpdateShopPackagesSignal>().AddListener(UpdateShopPackages);
            GlobalContext.GetSignal<ShowShopPackageSignal>().AddListener(OnShowCurrency);
            GlobalContext.GetSignal<BoughtShopPackageSignal>().AddListener(OnBoughtShopPackage);

            GlobalContext.GetSignal<IdleRewardCollectedSignal>().AddListener(OnIdleRewardCollected);
            GlobalContext.GetSignal<CollectingAdOfferSignal>().AddListener(OnCollectingAdOffer);
            GlobalContext.GetSignal<AdOfferCollectedSignal>().AddListener(OnAdOfferCollected);
            GlobalContext.GetSignal<FeatureUnlock.Signals.FeatureStatusChangedSignal>().AddListener(OnShopFeatureStatusUpdated);

            // Runs after the categories are set up and the listeners are attached, so the first
            // fill has somewhere to put the packages.
            UpdateShopPackages();

            // Plain C# events on the user model; they are unsubscribed in DestroyWidget so the
            // user model does not keep calling this panel.
            user.HeroKeyPackageCooldown.OnFinished += OnHeroKeyPackageCooldownFinished;
            user.IdleRewardStorage.Cooldown.OnFinished += OnIdleRewardCooldownFinished;
            user.AdOffers.OnUpdated += OnAdOffersUpdated;

            // Drives the per-category alpha culling in OnScroll.
            scrollRect.onValueChanged.AddListener(OnScroll);
        }

        /// <summary>
        /// Rebuilds the shop contents. It first removes packages the service no longer returns,
        /// then passes every current package to its category, including ones already shown, and
        /// finally relayouts.
        /// </summary>
        private void UpdateShopPackages()
        {
            if (!isContentUpdateEnabled)
            {
                return;
            }

            // Copied into a list so RemoveUnusedShopPackages can test membership with Contains.
            var allShopPackages = new List<IShopPackage>(GlobalContext.GetService<ShopPackageService>().GetShopPackages());

            RemoveUnusedShopPackages(allShopPackages);

            foreach (var shopPackage in allShopPackages)
            {
                AddShopPackage(shopPackage, shopPackage.Description.Category);
            }

            // perform layout update
            UpdateLayout();
        }

        /// <summary>
        /// The parameter holds the packages to keep. Each category's packages are copied first, so
        /// RemovePackage does not change the collection being looped over. Matching uses
        /// List.Contains, so it depends on the equality of the package objects.
        /// </summary>
        private void RemoveUnusedShopPackages(List<IShopPackage> exclusions)
        {
            foreach (var category in categories)
            {
                foreach (var package in new List<IShopPackage>(category.GetPackages()))
                {
                    if (!exclusions.Contains(package))
                    {
                        category.RemovePackage(package);
                    }
                }
            }
        }

        /// <summary>
        /// Ad-offer changes animate the badge so the player notices new offers.
        /// </summary>
        private void OnAdOffersUpdated()
        {
            UpdateBadge(true);
        }

        /// <summary>
        /// Mirrors InitializeWidget: it removes every signal listener, user-model event handler and
        /// scroll listener added there.
        /// </summary>
        protected override void DestroyWidget()
        {
            base.DestroyWidget();

            GlobalContext.GetSignal<UpdateShopPackagesSignal>().RemoveListener(UpdateShopPackages);
            GlobalContext.GetSignal<ReceivedBoughtShopPackageSignal>().RemoveListener(OnReceivedBoughtShopPackage);
            GlobalContext.GetSignal<ShowShopPackageSignal>().RemoveListener(OnShowCurrency);
            GlobalContext.GetSignal<BoughtShopPackageSignal>().RemoveListener(OnBoughtShopPackage);
            GlobalContext.GetSignal<IdleRewardCollectedSignal>().RemoveListener(OnIdleRewardCollected);
            GlobalContext.GetSignal<CollectingAdOfferSignal>().RemoveListener(OnCollectingAdOffer);
            GlobalContext.GetSignal<AdOfferCollectedSignal>().RemoveListener(OnAdOfferCollected);
            GlobalContext.GetSignal<FeatureUnlock.Signals.FeatureStatusChangedSignal>().RemoveListener(OnShopFeatureStatusUpdated);

            var user = GlobalContext.GetModel<IGameState>().User;

            user.HeroKeyPackageCooldown.OnFinished -= OnHeroKeyPackageCooldownFinished;
            user.IdleRewardStorage.Cooldown.OnFinished -= OnIdleRewardCooldownFinished;
            user.AdOffers.OnUpdated -= OnAdOffersUpdated;

            scrollRect.onValueChanged.RemoveListener(OnScroll);
        }

        /// <summary>
        /// Feature unlocks can change what counts as collectable, so the badge is recomputed
        /// without animation.
        /// </summary>
        private void OnShopFeatureStatusUpdated(FeatureUnlock.Enums.EFeatures feature, FeatureUnlock.Enums.EFeatureStatus newStatus)
        {
            UpdateBadge(false);
        }

        /// <summary>
        /// Hides categories outside the viewport by setting their CanvasGroup alpha, without
        /// deactivating them, so layout is unaffected. The top HUD height is scaled from a
        /// 1920-pixel reference height. Example: Screen.height 960 gives a ratio of 0.5, and
        /// offsetMin.y 200 gives 100, so the visible band runs from y 100 to 960. Only the
        /// bottom-left and top-left corners (indices 0 and 1) are tested, with world x fixed at 0.
        /// </summary>
        private void OnScroll(Vector2 position)
        {
            var aspectRatio = Screen.height / 1920f;
            var topHudHeight = TabView.Viewport.offsetMin.y * aspectRatio;
            var viewportRect = new Rect(0, topHudHeight, Screen.width, Screen.height - topHudHeight);
            var camera = GlobalContext.GetService<CameraService>().GetMainCamera();

            // One corner buffer is reused for all categories.
            Vector3[] corners = new Vector3[4];

            foreach (var category in categories)
            {
                var isVisible = false;
                category.RectTransform.GetWorldCorners(corners);

                for (int i = 0; i < 2; i++)
                {
                    Vector2 point = camera.WorldToScreenPoint(new Vector2(0, corners[i].y));

                    if (viewportRect.Contains(point))
                    {
                        isVisible = true;
                        break;
                    }
                }

                category.CanvasGroup.alpha = isVisible ? 1 : 0;
            }
        }

        private void OnHeroKeyPackageCooldownFinished()
        {
            UpdateBadge(true);
        }

        private void OnIdleRewardCooldownFinished()
        {
            UpdateBadge(true);
        }

        /// <summary>
        /// Returns the first widget for the category, or null when none is configured.
        /// </summary>
        private IShopCategoryWidget GetCategoryWidget(EShopPackageCategory category)
        {
            foreach (var categoryWidget in categories)
            {
                if (categoryWidget.category == category)
                {
                    return categoryWidget;
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a reward type to the category that sells it. Spell points and unlock tokens share
        /// Spellbooks, hero keys map to Free, and any other type falls back to Specials.
        /// </summary>
        private EShopPackageCategory GetShopCategoryByRewardType(ERewardType rewardType)
        {
            switch (rewardType)
            {
                case ERewardType.SOFT_CURRENCY:
                    return EShopPackageCategory.SoftCurrency;
                case ERewardType.HARD_CURRENCY:
                    return EShopPackageCategory.HardCurrency;
                case ERewardType.CREDITS:
                    return EShopPackageCategory.Runes;
                case ERewardType.SPELL_POINTS:
                case ERewardType.UNLOCK_TOKENS:
                    return EShopPackageCategory.Spellbooks;
                case ERewardType.HERO_KEYS:
                    return EShopPackageCategory.Free;
                default:
                    return EShopPackageCategory.Specials;
            }
        }

        /// <summary>
        /// With no category given, the package's own description category is used. An unknown
        /// category is logged as an error and the package is dropped.
        /// </summary>
        private void AddShopPackage(IShopPackage shopPackage, EShopPackageCategory? category = null)
        {
            var targetCategory = category ?? shopPackage.Description.Category;
            IShopCategoryWidget categoryWidget = GetCategoryWidget(targetCategory);

            if (categoryWidget != null)
            {
                categoryWidget.AddPackage(shopPackage);
            }
            else
            {
                LOGGER.LogError($"Attempted to add shop package but category '{targetCategory}' not found!");
            }
        }

        /// <summary>
        /// ContextMenu lets this be run from the component's Inspector menu in the Unity editor.
        /// </summary>
        [ContextMenu("relayout")]
        public void UpdateLayout()
        {
            foreach (var categoryWidget in categories)
            {
                // Each category updates its own visibility and layout before the outer layouter
                // runs, so the outer pass sees the final category sizes.
                categoryWidget.ToggleVisibility();
                categoryWidget.Relayout(true);
            }

            layouter.Relayout();
        }

        private void OnIdleRewardCollected(IShopPackage shopPackage, Reward reward)
        {
            // Sends this panel as sender with false, switching off automatic currency display
            // updates.
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, false);

            UpdateBadge(true);
        }

        /// <summary>
        /// Finds the Free-category element whose ad offer has the same OfferIndex and starts the
        /// animation from it, or from the Free category itself when no element matches. It assumes
        /// a Free widget exists and that the package's TypeContext is an AdOfferTypeContext;
        /// otherwise the dereferences throw.
        /// </summary>
        private void OnAdOfferCollected(IShopPackage shopPackage, Reward reward)
        {
            var freeCategory = GetCategoryWidget(EShopPackageCategory.Free);
            var adOfferTypeContext = shopPackage.TypeContext as AdOfferTypeContext;
            var lastIndex = adOfferTypeContext.Offer.OfferIndex;
            var offerTransform = freeCategory.GetPackageTransform(packElement => (packElement.ShopPackage?.TypeContext as AdOfferTypeContext)?.Offer.OfferIndex == lastIndex);
            var spawnPosition = offerTransform?.position ?? freeCategory.RectTransform.position;

            UpdateBadge(true);
            AnimateCollecting(spawnPosition, reward);
        }

        private void OnBoughtShopPackage(IShopPackage shopPackage)
        {
            // Switches off automatic currency display updates when a purchase starts, as
            // OnIdleRewardCollected does.
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, false);
        }

        private void OnCollectingAdOffer(IShopPackage package)
        {
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, false);
        }

        private void OnReceivedBoughtShopPackage(IShopPackage shopPackage, Reward reward)
        {
            PrepareCollect(shopPackage, reward);
        }

        /// <summary>
        /// Packages that need the rewards dialog only animate after the dialog reports that its
        /// presentation has finished; all others animate immediately.
        /// </summary>
        private void PrepareCollect(IShopPackage shopPackage, Reward reward)
        {
            UpdateBadge(true);

            if (RewardHelper.RequiresRewardDialog(shopPackage))
            {
                // The reward is already known, so the dialog gets an already-resolved promise, and
                // its callback leads back into AnimateCollecting.
                var rewardDialogContext = new RewardsDialogContext
                {
                    IntroSetup = new ShopPackageRewardIntroSetup(shopPackage, null),
                    RewardPromise = RSG.Promise<Reward>.Resolved(reward),
                    PresentationFinishedCallback = () => OnRewardsShown(shopPackage, reward)
                };

                GlobalContext.GetSignal<UpdateDialogContextSignal>().Dispatch<RewardsDialog>(rewardDialogContext);
            }
            else
            {
                AnimateCollecting(shopPackage, reward);
            }
        }

        private void OnRewardsShown(IShopPackage shopPackage, Reward reward)
        {
            AnimateCollecting(shopPackage, reward);
        }

        /// <summary>
        /// Starts from the package's on-screen position, or from Vector3.zero when no category
        /// holds it; the Unity boolean check also treats a destroyed transform as missing.
        /// </summary>
        private void AnimateCollecting(IShopPackage shopPackage, Reward reward)
        {
            var spawnPosition = Vector3.zero;
            var packageTransform = GetPackTransformByPackage(shopPackage);

            if (packageTransform)
            {
                spawnPosition = packageTransform.position;
            }

            AnimateCollecting(spawnPosition, reward);
        }

        /// <summary>
        /// Keys fly as particles to the hero tab. Each of the four currencies is either added to
        /// the flow animation, when this reward grants some, or set directly on the HUD to the new
        /// profile total. Example: a reward of 100 soft currency and nothing else animates soft
        /// currency toward NewProfileState.SoftCurrency and sets hard currency, credits and tokens
        /// at once. The collection signal is dispatched even when nothing was added.
        /// </summary>
        private void AnimateCollecting(Vector3 spawnPosition, Reward reward)
        {
            // -------------------------------------
            // Keys
            // -------------------------------------
            if (reward.GetRewardAmount(ERewardType.HERO_KEYS) > 0)
            {
                // The spawn point takes the pivot's z, so particles travel in the pivot's depth
                // plane.
                var parameters = new ParticleAttractorAnimator.Parameters
                {
                    SpawnPosition = new Vector3(spawnPosition.x, spawnPosition.y, HeroTabAttractionPivot.position.z),
                    TargetPosition = HeroTabAttractionPivot.position,
                    ParticleCount = keyParticleCount,
                    ReachedTargetCallback = () =>
                    {
                        if (keyArriveAudio != null)
                        {
                            GlobalContext.GetService<AudioPlayerService>().PlaySound(keyArriveAudio.GetAudioClip(), EAudioCategory.Effect, false);
                        }
                    }
                };

                keysAnimator.AnimateParticles(parameters);
            }

            // -------------------------------------
            // Currencies
            // -------------------------------------
            var data = CurrencyAnimationData.CreateFlow(spawnPosition);

            if (reward.GetRewardAmount(ERewardType.SOFT_CURRENCY) > 0)
            {
                // Passes the total after the reward, not the amount gained.
                data.Add(ERewardType.SOFT_CURRENCY, reward.NewProfileState.SoftCurrency, true);
            }
            else
            {
                GlobalContext.GetSignal<UpdateCurrencySignal>().Dispatch(ERewardType.SOFT_CURRENCY, reward.NewProfileState.SoftCurrency);
            }

            if (reward.GetRewardAmount(ERewardType.HARD_CURRENCY) > 0)
            {
                data.Add(ERewardType.HARD_CURRENCY, reward.NewProfileState.HardCurrency, true);
            }
            else
            {
                GlobalContext.GetSignal<UpdateCurrencySignal>().Dispatch(ERewardType.HARD_CURRENCY, reward.NewProfileState.HardCurrency);
            }

            if (reward.GetRewardAmount(ERewardType.CREDITS) > 0)
            {
                data.Add(ERewardType.CREDITS, reward.NewProfileState.Credits, true);
            }
            else
            {
                GlobalContext.GetSignal<UpdateCurrencySignal>().Dispatch(ERewardType.CREDITS, reward.NewProfileState.Credits);
            }

            if (reward.GetRewardAmount(ERewardType.UNLOCK_TOKENS) > 0)
            {
                data.Add(ERewardType.UNLOCK_TOKENS, reward.NewProfileState.UnlockTokens, true);
            }
            else
            {
                GlobalContext.GetSignal<UpdateCurrencySignal>().Dispatch(ERewardType.UNLOCK_TOKENS, reward.NewProfileState.UnlockTokens);
            }

            GlobalContext.GetSignal<AnimateCurrencyCollectionSignal>().Dispatch(data);
        }

        /// <summary>
        /// Returns the first category that knows the package, or null.
        /// </summary>
        private RectTransform GetPackTransformByPackage(IShopPackage package)
        {
            foreach (var category in categories)
            {
                var t = category.GetPackageTransform(package);

                if (t != null)
                {
                    return t;
                }
            }

            return null;
        }

        /// <summary>
        /// Scroll to specific category.
        /// </summary>
        public void ScrollToCategory(EShopPackageCategory category, float duration)
        {
            // An unknown category is ignored quietly.
            var widget = GetCategoryWidget(category);

            if (widget != null)
            {
                ScrollToCategory(widget, duration);
            }
        }

        /// <summary>
        /// Scroll to specific category.
        /// </summary>
        public void ScrollToCategory(IShopCategoryWidget categoryWidget, float duration)
        {
            if (scrollRectScroller == null)
            {
                return;
            }

            // Uses linear easing over the given duration.
            scrollRectScroller.ScrollTo(
                categoryWidget.CategoryAnchor,
                ScrollParams.Create(duration, Ease.Linear, false));
        }

        private void OnShowCurrency(ERewardType type, int amount)
        {
            // Uses a fixed half-second scroll.
            FocusPackage(type, amount, 0.5f);
        }

        /// <summary>
        /// Scrolls to the category selling the reward type. When an amount is required, it
        /// highlights the smallest currency package that covers it. A requiredAmount of 0 or less
        /// only scrolls, and nothing is highlighted when no package is big enough.
        /// </summary>
        public void FocusPackage(ERewardType type, int requiredAmount, float duration)
        {
            var category = GetShopCategoryByRewardType(type);
            var widget = GetCategoryWidget(category);
            if (widget == null)
            {
                return;
            }

            ScrollToCategory(widget, duration);

            if (requiredAmount > 0)
            {
                IShopPackage package = GetBestFittingPackage(widget.GetPackages(), type, requiredAmount);
                if (package != null)
                {
                    highlighter.Highlight(widget.GetPackageTransform(package));
                }
            }
        }

        /// <summary>
        /// Assumes a Free widget exists; highlights the first package whose feature is
        /// SHOP_KEY_PACK and does nothing when there is none.
        /// </summary>
        public void FocusFreeKeysPackage(float duration)
        {
            var freeCategoryWidget = GetCategoryWidget(EShopPackageCategory.Free);
            var shopPackages = freeCategoryWidget.GetPackages();

            foreach (var package in shopPackages)
            {
                if (package.Description.Feature == FeatureUnlock.Enums.EFeatures.SHOP_KEY_PACK)
                {
                    ScrollToCategory(freeCategoryWidget, duration);
                    highlighter.Highlight(freeCategoryWidget.GetPackageTransform(package));
                    return;
                }
            }
        }

        /// <summary>
        /// Same as FocusFreeKeysPackage, but it looks for the SHOP_IDLE_REWARD feature.
        /// </summary>
        public void FocusIdleRewardPackage(float duration)
        {
            var freeCategoryWidget = GetCategoryWidget(EShopPackageCategory.Free);
            var shopPackages = freeCategoryWidget.GetPackages();

            foreach (var package in shopPackages)
            {
                if (package.Description.Feature == FeatureUnlock.Enums.EFeatures.SHOP_IDLE_REWARD)
                {
                    ScrollToCategory(freeCategoryWidget, duration);
                    highlighter.Highlight(freeCategoryWidget.GetPackageTransform(package));
                    return;
                }
            }
        }

        /// <summary>
        /// Picks the currency package of the given type whose floored amount exceeds requiredAmount
        /// by the least. Packages below the requirement are skipped, and on a tie the earlier
        /// package stays. Example: required 250 with packages of 100, 300 and 500 gives diffs of
        /// -150, 50 and 250, so the 300 package is returned. It returns null when none qualifies.
        /// </summary>
        private IShopPackage GetBestFittingPackage(List<IShopPackage> shopPackages, ERewardType rewardType, int requiredAmount)
        {
            IShopPackage bestPackageYet = null;
            var smallestDiff = int.MaxValue;

            foreach (var shopPackage in shopPackages)
            {
                if (!(shopPackage.Context is CurrencyShopPackageContext currencyPackageContext) ||
                    currencyPackageContext.Currency.RewardType != rewardType)
                {
                    continue;
                }

                var diff = Mathf.FloorToInt((float)currencyPackageContext.Amount) - requiredAmount;
                if (diff < 0 || diff >= smallestDiff)
                {
                    continue;
                }

                smallestDiff = diff;
                bestPackageYet = shopPackage;
            }

            return bestPackageYet;
        }

        /// <summary>
        /// Only acts on a real change. Re-enabling rebuilds at once, because
        /// UpdateShopPackagesSignal requests received while paused were dropped.
        /// </summary>
        public void SetContentUpdateEnabled(bool isEnabled)
        {
            if (isEnabled != isContentUpdateEnabled)
            {
                isContentUpdateEnabled = isEnabled;

                if (isContentUpdateEnabled)
                {
                    UpdateShopPackages();
                }
            }
        }
    }
}
