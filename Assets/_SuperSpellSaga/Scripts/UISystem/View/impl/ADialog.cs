/*
 * Drives a dialog's lifecycle on a Unity canvas. A controller calls Initialize once, then Open and
 * Close, and each of those splits into a visibility step and a foreground step. Visibility covers
 * the canvas, alpha, raycasts and the back-button subscription; foreground covers the top HUD
 * signals and interactability. Each step is guarded, so repeating a call does nothing. The show
 * and hide animation is delegated to a DialogRenderer found on the same GameObject or supplied by
 * CreateRenderer. Close requests go through the DialogController by dialog type, and a request
 * made while Open is still running waits until Open finishes.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Sorting;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using GameUtilities.Communication.Registries.impl;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using UnityEngine;
using UnityUtilities.Extensions;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.UISystem.View.impl
{
    public abstract class ADialog : MonoBehaviour
    {
        /// <summary>
        /// Fullscreen dialogs get null Banderole and CurrencyBar contexts in Initialize, so
        /// HandleTopHud hides the banderole for them. Other dialogs get the Dimmed contexts.
        /// </summary>
        [SerializeField]
        private bool isFullscreen = true;

        [SerializeField]
        private bool canBeRecovered = true;

        /// <summary>
        /// Seconds handed to the MenuAudioService fade on Open and Close; it is only used when
        /// fadeOutMenuAudio is set.
        /// </summary>
        [SerializeField]
        private float fadeOutTime = 1f;

        /// <summary>
        /// Guards the one-time Initialize and the teardown in OnDestroy. It moves from
        /// NotInitialized to Initialized to Destroyed.
        /// </summary>
        private EViewStates state;

        private DialogRenderer _renderer;

        private IDialogContext context;

        private Canvas canvas;

        private CanvasSorter canvasSorter;

        private CanvasGroup canvasGroup;

        /// <summary>
        /// Key under which this dialog sets its own interactability on InteractionController.
        /// UpdateInteractionController sets that value from IsForeground.
        /// </summary>
        private object foregroundInteractionAnchor;

        /// <summary>
        /// Opening and Closing hold only while the Open and Close calls run. RequestClose reads
        /// this to decide whether it can close at once.
        /// </summary>
        [NonSerialized]
        private EFlowStates flowState = EFlowStates.Closed;

        /// <summary>
        /// Set by RequestClose while the dialog is not Open; Open checks it at its end and closes
        /// right away. Open and Close both clear it first.
        /// </summary>
        private bool closeRequested;

        [SerializeField]
        private bool fadeOutMenuAudio = false;

        public event Action<ADialog> OnOpenAction;
        public bool IsFullscreen => isFullscreen;

        public bool CanBeRecovered => canBeRecovered;

        public bool IsOpen
        {
            get;
            private set;
        }

        public bool IsVisible
        {
            get;
            private set;
        }

        public bool IsForeground
        {
            get;
            private set;
        }

        public bool IsDestroyed => state == EViewStates.Destroyed;

        public CurrencyBarContext CurrencyBar { get; protected set; }

        public BanderoleContext Banderole { get; protected set; }

        /// <summary>
        /// Resolved lazily: an existing DialogRenderer on this GameObject is used, otherwise
        /// CreateRenderer supplies one. By default that is a plain DialogRenderer, which finishes
        /// opening and closing at once.
        /// </summary>
        public DialogRenderer Renderer
        {
            get
            {
                if (_renderer == null)
                {
                    _renderer = GetComponent<DialogRenderer>();
                    if (_renderer == null)
                    {
                        _renderer = CreateRenderer();
                    }
                }
                return _renderer;
            }
        }

        public IInteractionController InteractionController
        {
            get;
            private set;
        }

        protected virtual string SortingLayer => "UI";

        protected DialogController dialogController { get; private set; }

        protected CanvasGroup CanvasGroup => canvasGroup;

        private void Start()
        {
        }

        /// <summary>
        /// Runs only for an initialized dialog. State becomes Destroyed first, so IsDestroyed
        /// already reads true inside the Close hooks and DestroyView, and a second call does
        /// nothing.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (state == EViewStates.Initialized)
            {
                state = EViewStates.Destroyed;
                Close();
                DestroyView();
            }
        }

        /// <summary>
        /// Runs once; later calls return at once. The canvas is left disabled, transparent and not
        /// blocking raycasts, so the dialog stays hidden until BecomeVisible. Every AWidget below
        /// it, including inactive ones that would not get their own Start, is initialized before
        /// InitializeView.
        /// </summary>
        public void Initialize(DialogController controller)
        {
            if (state != EViewStates.NotInitialized)
            {
                return;
            }

            state = EViewStates.Initialized;
            Banderole = !IsFullscreen ? BanderoleContext.Dimmed : null;
            CurrencyBar = !isFullscreen ? CurrencyBarContext.Dimmed : null;
            dialogController = controller;
            canvas = this.RequireComponent<Canvas>();
            canvas.sortingLayerName = SortingLayer;
            canvas.enabled = false;
            canvasGroup = this.RequireComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;
            canvasGroup.blocksRaycasts = false;
            canvasSorter = this.RequireComponent<CanvasSorter>();
            canvasSorter.UpdateOnChildrenChange = true;
            this.RequireComponent<GraphicRaycaster>();
            InteractionController = CanvasGroupInteractionController.Create(canvasGroup);
            foregroundInteractionAnchor = new object();
            // IsForeground is still false here, so this dialog's anchor starts out
            // non-interactable.
            UpdateInteractionController();
            IsForeground = false;
            IsVisible = false;
            IsOpen = false;
            // Pooled list; it goes back to the pool after the loop and must not be kept.
            List<AWidget> list = ListPool<AWidget>.Get();
            GetComponentsInChildren(includeInactive: true, list);
            foreach (AWidget item in list)
            {
                item.Initialize();
            }

            ListPool<AWidget>.Pool(list);
            InitializeView();
        }

        /// <summary>
        /// Override sorting makes the canvas use its own sortingOrder instead of its parent's; the
        /// layer is reapplied and the sorter recomputes. Needs Initialize first, because canvas is
        /// null before it.
        /// </summary>
        public void SetDialogSortingIndex(int sortingIndex)
        {
            canvas.overrideSorting = true;
            canvas.sortingOrder = sortingIndex;
            canvas.sortingLayerName = SortingLayer;
            canvasSorter.MarkSortingAsDirty();
        }

        /// <summary>
        /// Unity message sent when the canvas hierarchy changes; it reapplies the sorting layer.
        /// The check skips the call before Initialize has fetched the canvas.
        /// </summary>
        private void OnCanvasHierarchyChanged()
        {
            if ((bool)canvas)
            {
                canvas.sortingLayerName = SortingLayer;
            }
        }

        public int GetSortingIndex()
        {
            return canvas.sortingOrder;
        }

        /// <summary>
        /// The default has nothing to save. Subclasses that support recovery return their own state
        /// object here and read it back in RecoverState.
        /// </summary>
        public virtual object SerializeState()
        {
            return null;
        }

        public virtual void RecoverState(object serializedState)
        {
        }

        /// <summary>
        /// Order: OnOpen (which raises OnOpenAction), then visibility, then foreground, then the
        /// renderer. A RequestClose from any of these steps only sets closeRequested, because
        /// flowState is still Opening; the close is carried out at the end. Calling Open on an open
        /// dialog does nothing.
        /// </summary>
        public void Open()
        {
            if (!IsOpen)
            {
                flowState = EFlowStates.Opening;
                IsOpen = true;
                closeRequested = false;
                UpdateAnimators(enable: true);
                OnOpen();
                BecomeVisible();
                BecomeForeground();
                Renderer.Open();
                if (fadeOutMenuAudio)
                {
                    var menuSoundService = GameUtilities.Communication.Registries.impl.GlobalContext.GetService<MenuAudioService>();
                    if (menuSoundService != null)
                    {
                        menuSoundService.FadeOutSound(fadeOutTime);
                    }
                }
                flowState = EFlowStates.Open;
                // Example: an OnOpen override that calls RequestClose leaves closeRequested true.
                // The dialog first finishes opening, then asks the controller to close it.
                if (closeRequested)
                {
                    dialogController.CloseDialog(GetType());
                }
            }
        }

        /// <summary>
        /// Runs the reverse of Open: foreground is dropped, then visibility, then OnClose. The
        /// context is cleared, so SetContext must be called again before the next open can read
        /// data.
        /// </summary>
        public void Close()
        {
            if (IsOpen)
            {
                flowState = EFlowStates.Closing;
                IsOpen = false;
                closeRequested = false;
                context = null;
                BecomeBackground();
                BecomeInvisible();
                OnClose();
                // Stops coroutines started on this dialog before the renderer's close begins.
                StopAllCoroutines();
                // Subscribed before Renderer.Close because the base renderer raises OnClosed
                // synchronously inside Close. The handler removes itself, so Close leaves no
                // listeners piling up.
                Renderer.OnClosed.AddListener(OnRendererFinishedClosing);
                Renderer.Close();
                if (fadeOutMenuAudio)
                {
                    var menuSoundService = GameUtilities.Communication.Registries.impl.GlobalContext.GetService<MenuAudioService>();
                    if (menuSoundService != null)
                    {
                        menuSoundService.FadeInSound(fadeOutTime);
                    }
                }
                flowState = EFlowStates.Closed;
            }
        }

        /// <summary>
        /// Turns the canvas on with override sorting and lets it take input. It then subscribes to
        /// the back button through OnBecomeVisible and notifies the child visibility listeners.
        /// Only active children are notified, since GetComponentsInChildren is called without
        /// inactive ones.
        /// </summary>
        public void BecomeVisible()
        {
            if (!IsVisible)
            {
                canvas.enabled = true;
                canvas.overrideSorting = true;
                canvasGroup.alpha = 1f;
                canvasGroup.blocksRaycasts = true;
                IsVisible = true;
                OnBecomeVisible();
                List<IDialogVisibilityListener> list = ListPool<IDialogVisibilityListener>.Get();
                GetComponentsInChildren(list);
                foreach (IDialogVisibilityListener item in list)
                {
                    item.OnDialogBecomesVisible();
                }

                ListPool<IDialogVisibilityListener>.Pool(list);
            }
        }

        /// <summary>
        /// Mirrors BecomeVisible. It also refreshes the interaction anchor from the current
        /// IsForeground before clearing IsVisible.
        /// </summary>
        public void BecomeInvisible()
        {
            if (IsVisible)
            {
                canvas.enabled = false;
                canvasGroup.alpha = 0f;
                canvasGroup.blocksRaycasts = false;
                UpdateInteractionController();
                IsVisible = false;
                OnBecomeInvisible();
                List<IDialogVisibilityListener> list = ListPool<IDialogVisibilityListener>.Get();
                GetComponentsInChildren(list);
                foreach (IDialogVisibilityListener item in list)
                {
                    item.OnDialogBecomesInvisible();
                }

                ListPool<IDialogVisibilityListener>.Pool(list);
            }
        }

        /// <summary>
        /// Pushes this dialog's top HUD settings before the flag is set and input is enabled.
        /// </summary>
        public void BecomeForeground()
        {
            if (!IsForeground)
            {
                HandleTopHud();
                IsForeground = true;
                UpdateInteractionController();
                OnBecomeForeground();
            }
        }

        public void BecomeBackground()
        {
            if (IsForeground)
            {
                IsForeground = false;
                UpdateInteractionController();
                OnBecomeBackground();
            }
        }

        /// <summary>
        /// Closes through the controller only when fully Open. During Opening the request is kept
        /// until Open ends. In Closing or Closed the flag is set, and the next Open clears it.
        /// </summary>
        public virtual void RequestClose()
        {
            if (flowState == EFlowStates.Open)
            {
                dialogController.CloseDialog(GetType());
            }
            else
            {
                closeRequested = true;
            }
        }

        /// <summary>
        /// May be called before Initialize: the value is stored, and OnContextChanged fires only
        /// once the dialog is initialized.
        /// </summary>
        public void SetContext(IDialogContext context)
        {
            this.context = context;
            if (state == EViewStates.Initialized)
            {
                OnContextChanged();
            }
        }

        /// <summary>
        /// Returns null when no context is set or when it is not a T.
        /// </summary>
        protected T GetContext<T>() where T : class, IDialogContext
        {
            return context as T;
        }

        protected T GetRuntimeState<T>() where T : class, IRuntimeState, new()
        {
            return GlobalContext.GetModel<IRuntimeStateModel>().GetRuntimeState<T>();
        }

        protected virtual void OnContextChanged()
        {
        }

        protected virtual void InitializeView()
        {
        }

        protected virtual void DestroyView()
        {
        }

        /// <summary>
        /// Overrides must call base, or OnOpenAction subscribers are not notified.
        /// </summary>
        protected virtual void OnOpen()
        {
            OnOpenAction?.TryInvoke(this);
        }

        protected virtual void OnClose()
        {
        }

        /// <summary>
        /// Overrides must call base to keep back-button handling tied to visibility: it is
        /// subscribed here and removed in OnBecomeInvisible.
        /// </summary>
        protected virtual void OnBecomeVisible()
        {
            GlobalContext.GetSignal<BackButtonPressedSignal>().AddListener(OnBackButtonPressed);
        }

        protected virtual void OnBecomeInvisible()
        {
            GlobalContext.GetSignal<BackButtonPressedSignal>().RemoveListener(OnBackButtonPressed);
        }

        protected virtual void OnBecomeForeground()
        {
        }

        protected virtual void OnBecomeBackground()
        {
        }

        /// <summary>
        /// Changes only this dialog's anchor on the controller.
        /// </summary>
        private void UpdateInteractionController()
        {
            InteractionController.SetInteractable(foregroundInteractionAnchor, IsForeground);
        }

        /// <summary>
        /// Closes only while the controller reports interactable. BecomeBackground sets this
        /// dialog's anchor to false.
        /// </summary>
        protected virtual void OnBackButtonPressed()
        {
            if (InteractionController.IsInteractable())
            {
                RequestClose();
            }
        }

        protected virtual DialogRenderer CreateRenderer()
        {
            return gameObject.AddComponent<DialogRenderer>();
        }

        /// <summary>
        /// Three outcomes: a null Banderole hides the banderole; one with a value, or a dimmed one,
        /// is shown; a non-null one with neither leaves the banderole as it is. The currency bar
        /// context is always dispatched, null included.
        /// </summary>
        protected void HandleTopHud()
        {
            GlobalContext.GetSignal<UpdateCurrencyBarSignal>().Dispatch(CurrencyBar, false);
            if (Banderole == null)
            {
                GlobalContext.GetSignal<HideBanderoleSignal>().Dispatch();
            }
            else if (Banderole.HasValue || Banderole.IsDimmed)
            {
                GlobalContext.GetSignal<ShowBanderoleSignal>().Dispatch(Banderole);
            }
        }

        private void UpdateAnimators(bool enable)
        {
        }

        /// <summary>
        /// Runs when the renderer raises OnClosed and unsubscribes itself, so a later close doesn't
        /// run it twice.
        /// </summary>
        private void OnRendererFinishedClosing()
        {
            Renderer.OnClosed.RemoveListener(OnRendererFinishedClosing);
            UpdateAnimators(enable: false);
        }

        private enum EFlowStates
        {
            Closed,
            Opening,
            Open,
            Closing
        }
    }
}
