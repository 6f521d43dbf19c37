/*
 * Hosts the main menu as a dialog whose five tab panels (shop, hero selection, map, social, clan)
 * are instantiated into a swipeable tab view when the view initializes. The order in which tabs
 * are added to the TabBarController is the index space used everywhere: ShowTab, IsTabOpened,
 * OnBackButtonPressed and SerializeState cast EMainDialogTabs to and from that index. OnTabChanged
 * walks MainMenuTabs.GetTabs in the same order to pick the focused panel's banderole and currency
 * bar. Incoming contexts go through a DialogContextResolver, which falls back to the start tab.
 * Foreground and background changes toggle tab focus and the currency auto-update signal, and the
 * back button steps to the map tab before offering a quit confirmation.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers.ContextHandlers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Debugging.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Prefabed.Runtime;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Events;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main
{
    public class MainDialog : ADialog, INotifyableDialog
    {
        [SerializeField] private TabView tabView;
        [SerializeField] private TabBar tabBar;

        /// <summary>
        /// Prefab references only; InitializeView clones each one into tabInstances, and the rest
        /// of the dialog uses only those clones.
        /// </summary>
        [SerializeField] private MainMenuTabs tabPrefabs;
        [SerializeField] private AAudioProvider tabViewAudio;

        /// <summary>
        /// Set when the quit popup opens so repeated back presses on the map tab don't stack
        /// popups; cleared on cancel and whenever the dialog returns to the foreground.
        /// </summary>
        private bool isQuitting;

        [SerializeField] private TabViewInput tabViewInput;
        [SerializeField] private EMainDialogTabs startTab = EMainDialogTabs.Map;

        private MainMenuTabs tabInstances;
        private TabBarController tabController;
        private DialogContextResolver contextResolver;

        /// <summary>
        /// Blocks only Challenge notifications, and only while the shop panel is focused; any other
        /// type, or any type on another tab, is allowed.
        /// </summary>
        public bool NotificationAllowed(ENotificationType type)
        {
            return !(tabView.FocusedTabPanel is ShopTabPanel) || type != ENotificationType.Challenge;
        }

        public MainMenuTabs Tabs { get { return tabInstances; } }

        /// <summary>
        /// Acts only while tab dragging is enabled, so after SetDragable(false) both user calls and
        /// the back button's jump to the map are ignored. The enum value is used directly as the
        /// tab index.
        /// </summary>
        public void ShowTab(EMainDialogTabs tab, bool playSound = true)
        {
            if (tabViewInput.IsDraggable())
            {
                tabView.JumpToClosestTabAndScroll((int)tab);

                if (playSound && tabViewAudio)
                {
                    GlobalContext.GetService<AudioPlayerService>()
                        .PlaySound(tabViewAudio.GetAudioClip(), EAudioCategory.Effect);
                }
            }
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().
                Dispatch(EPlayerStatus.MENU, null);
        }

        /// <summary>
        /// Relies on contextResolver and tabController, which are created in InitializeView, so it
        /// must not run before the view is initialized. When the resolver reports the context as
        /// unhandled, focus goes to the serialized startTab, which is Map by default.
        /// </summary>
        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            IDialogContext context = GetContext<IDialogContext>();
            if (!contextResolver.Resolve(context))
                tabController.SetFocusedTab((int)startTab);
        }

        protected override void OnBecomeVisible()
        {
            base.OnBecomeVisible();
            tabView.SetVisible(true);
        }

        protected override void OnBecomeInvisible()
        {
            base.OnBecomeInvisible();
            if (!IsDestroyed) tabView.SetVisible(false);
        }

        /// <summary>
        /// Captures the focused tab and each panel's own state keyed by its TabType. Panels
        /// returning null are left out, and if two panels share a TabType only the later one's
        /// state is kept. The cast to EMainDialogTabs assumes the enum values match the order in
        /// which tabs are added in InitializeView.
        /// </summary>
        public override object SerializeState()
        {
            MainDialogContext context = new MainDialogContext();

            context.ActiveTab = (EMainDialogTabs)tabView.FocusedTabIndex;

            foreach (MainDialogTabPanel tab in Tabs.GetTabs())
            {
                object tabState = tab.SerializeState();
                if (tabState != null)
                    context.SerializedTabStates[tab.TabType] = tabState;
            }

            return context;
        }

        public override void RecoverState(object serializedState)
        {
            // Throws InvalidCastException if handed anything other than a MainDialogContext.
            MainDialogContext context = (MainDialogContext)serializedState;
            SetContext(context);
        }

        protected override void InitializeView()
        {
            base.InitializeView();
            GlobalContext.GetSignal<ReportDebugDataSignal>().Dispatch(DebugData.MemoryFlow);

            tabController = new TabBarController(tabView, tabBar);

            // The AddTab order below fixes each panel's index (Shop 0, hero selection 1, Map 2,
            // Social 3, Clan 4) and must stay in step with MainMenuTabs.GetTabs and the
            // EMainDialogTabs values.
            tabInstances = new MainMenuTabs();
            tabInstances.ShopTab = InstantiateTab(tabPrefabs.ShopTab);
            tabController.AddTab(tabInstances.ShopTab);
            tabInstances.HeroSelectionTab = InstantiateTab(tabPrefabs.HeroSelectionTab);
            tabController.AddTab(tabInstances.HeroSelectionTab);
            tabInstances.MapTab = InstantiateTab(tabPrefabs.MapTab);
            tabController.AddTab(tabInstances.MapTab);
            tabInstances.SocialTab = InstantiateTab(tabPrefabs.SocialTab);
            tabController.AddTab(tabInstances.SocialTab);
            tabInstances.ClanTab = InstantiateTab(tabPrefabs.ClanTab);
            tabController.AddTab(tabInstances.ClanTab);

            // Needs both the shop and hero selection panels to exist already, so this line stays
            // after both are instantiated.
            tabInstances.ShopTab.HeroTabAttractionPivot = tabInstances.HeroSelectionTab.TabBarButton.transform;

            tabView.OnTabChanged.AddListener(OnTabChanged);

            // The map panel's top-hud elements are used first; OnTabChanged swaps them as the
            // focused tab changes.
            Banderole = tabInstances.MapTab.Banderole;
            CurrencyBar = tabInstances.MapTab.CurrencyBar;

            contextResolver = new DialogContextResolver(new MainDialogContextHandler(this),
                new ShopMainDialogContextHandler(this));

            GlobalContext.GetService<AdService>().ResetErrorRewards();
        }

        protected override void DestroyView()
        {
            base.DestroyView();
            // Removes the listener added in InitializeView so the tab view stops calling into a
            // torn-down dialog.
            tabView.OnTabChanged.RemoveListener(OnTabChanged);
        }

        /// <summary>
        /// Finds the panel at tabIndex by counting through GetTabs; for example, index 2 selects
        /// the map panel. An index outside 0 to 4 matches nothing and leaves the top hud as it was.
        /// </summary>
        private void OnTabChanged(int tabIndex)
        {
            int index = 0;
            foreach (MainDialogTabPanel tabPanel in tabInstances.GetTabs())
            {
                if (tabIndex == index)
                {
                    Banderole = tabPanel.Banderole;
                    CurrencyBar = tabPanel.CurrencyBar;
                    HandleTopHud();
                }
                index++;
            }
        }

        /// <summary>
        /// Parents the clone under the tab view and calls Initialize before Setup, so each panel
        /// gets this dialog only after its own initialization.
        /// </summary>
        private T InstantiateTab<T>(T prefab) where T : MainDialogTabPanel
        {
            T instance = PrefabInstantiator.Instantiate(prefab, tabView.transform, false);
            instance.Initialize();
            instance.Setup(this);
            return instance;
        }

        protected override void OnBecomeBackground()
        {
            base.OnBecomeBackground();

            // Background sends true and foreground sends false, each time with this dialog as the
            // source.
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, true);

            // Guarded by IsDestroyed, as in OnBecomeInvisible, so teardown doesn't touch the tab
            // view.
            if (!IsDestroyed) tabView.SetFocus(false);
        }

        protected override void OnBecomeForeground()
        {
            base.OnBecomeForeground();
            // Resetting here lets the back button offer the quit popup again if the popup closed
            // without either of its buttons being pressed.
            isQuitting = false;
            tabView.SetFocus(true);

            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, false);
        }

        public void ShowCurrencyPackages(CurrencyDefinition currency, int requiredAmount)
        {
            // When the dialog must first switch to the shop, focusing the package waits 0.5
            // seconds for the jump; if the shop is already focused, the timer fires with no delay.
            // If ShowTab is ignored because dragging is off, the package is still focused after
            // the delay.
            bool isShopOpen = IsTabOpened(EMainDialogTabs.Shop);
            if (!isShopOpen)
                ShowTab(EMainDialogTabs.Shop, false);

            GlobalContext.GetService<TimerService>().
                AddTimer(() => tabInstances.ShopTab.FocusPackage(currency.RewardType, requiredAmount, 0.5f),
                    isShopOpen ? 0 : 0.5f, false, -1, false);
        }

        public void UserActionOpenOptions()
        {
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<GameOptionsDialog>();
        }

        public bool IsTabOpened(EMainDialogTabs tab)
        {
            return tabView.FocusedTabIndex == (int)tab;
        }

        public void SetDragable(bool isDragable)
        {
            tabViewInput.SetDraggable(isDragable);
            tabController.SetInteractable(isDragable);
        }

        public void SetScrollable(bool isScrollable)
        {
            // Besides the tab view, the map and hero selection panels also lock or unlock their
            // own scrolling.
            SetDragable(isScrollable);
            tabInstances.MapTab.SetScrollable(isScrollable);
            tabInstances.HeroSelectionTab.SetScrollable(isScrollable);
        }

        protected override void OnBackButtonPressed()
        {
            // Does nothing while interaction is blocked or while a guided or dialogue tutorial
            // runs.
            TutorialService tutorial = GlobalContext.GetService<TutorialService>();
            if (!InteractionController.IsInteractable() || 
                tutorial.IsGuidedTutorialActive ||
                tutorial.IsDialogueTutorialActive) 
                return;

            // From any tab other than the map, the first press only returns to the map; a press
            // while on the map opens the quit confirmation.
            if (tabView.FocusedTabIndex != (int)EMainDialogTabs.Map)
            {
                ShowTab(EMainDialogTabs.Map, true);
                return;
            }

            if (!isQuitting)
            {
                PopUpDialogContext quitDialog = new PopUpDialogContext()
                {
                    HeaderText = new LocalizedText("label_header_confirmQuit"),
                    MessageText = new LocalizedText("label_message_confirmQuit")
                };
                quitDialog.AddButton(new LocalizedText("button_confirm_confirmQuit"), OnQuitConfirmed);
                quitDialog.AddButton(new LocalizedText("button_cancel_confirmQuit"), OnQuitCanceled);
                // The quit context is passed to CloseDialogsInFront together with the PopupDialog
                // type.
                dialogController.CloseDialogsInFront(typeof(PopupDialog), true, quitDialog);
                isQuitting = true;
            }
        }

        private void OnQuitConfirmed()
        {
            Application.Quit();
        }

        private void OnQuitCanceled()
        {
            isQuitting = false;
        }

        /// <summary>
        /// Used both for the serialized prefab references and for the live instances.
        /// </summary>
        [Serializable]
        public class MainMenuTabs
        {
            public ShopTabPanel ShopTab;
            public HeroSelectionTabPanel HeroSelectionTab;
            public MapTabPanel MapTab;
            public SocialTabPanel SocialTab;
            public ClanTabPanel ClanTab;

            /// <summary>
            /// Yields the panels in tab index order; OnTabChanged relies on this order matching the
            /// AddTab order in InitializeView.
            /// </summary>
            public System.Collections.Generic.IEnumerable<MainDialogTabPanel> GetTabs()
            {
                yield return ShopTab;
                yield return HeroSelectionTab;
                yield return MapTab;
                yield return SocialTab;
                yield return ClanTab;
            }
        }
    }

    /// <summary>
    /// Built by SerializeState and handed back through RecoverState; SerializedTabStates holds only
    /// non-null panel states.
    /// </summary>
    public class MainDialogContext : IDialogContext
    {
        public EMainDialogTabs ActiveTab;
        public System.Collections.Generic.Dictionary<EMainDialogTabs, object> SerializedTabStates = new System.Collections.Generic.Dictionary<EMainDialogTabs, object>();
    }
}
