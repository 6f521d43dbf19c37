/*
 * A page of the tab view. It creates its own tab button on first use, tracks whether it is visible
 * and focused, and lets subclasses react to each change. Visibility switches the Canvas and
 * CanvasGroup that InitializeWidget obtains, so SetVisible needs initialization to have run first.
 * Both states start unknown, so the first call always applies and fires its hook; later calls act
 * only on a real change. TabPanelEvents is a separate serializable bundle of four UnityEvents, one
 * per transition, each fired by its own method.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityUtilities.Extensions;
using UnityUtilities.UI.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.UISystem.TabViews
{
    [RequireComponent(typeof(RectTransform))]
    public class TabPanel : AWidget
    {
        /// <summary>
        /// Prefab cloned the first time TabBarButton is read.
        /// </summary>
        [SerializeField]
        private TabBarButton buttonPrefab;
        /// <summary>
        /// Null until first read; after that the same instance is always returned.
        /// </summary>
        private TabBarButton buttonInstance;

        public TabBarButton TabBarButton
        {
            get
            {
                // The button is cloned from the prefab, initialized, bound to this panel and
                // passed to SetupTabBarButton for subclass changes. It is not parented here; the
                // tab bar parents it when the button is added.
                if (buttonInstance == null)
                {
                    buttonInstance = Instantiate(buttonPrefab);
                    buttonInstance.Initialize();
                    buttonInstance.Tab = this;
                    SetupTabBarButton(buttonInstance);
                }
                return buttonInstance;
            }
        }

        public TabView TabView { get; set; }

        private Canvas canvas;
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Null means never set, so the first SetVisible or SetFocused call counts as a change even
        /// if it asks for false.
        /// </summary>
        private bool? isVisible;
        private bool? isFocused;
        /// <summary>
        /// An unknown state reads as false.
        /// </summary>
        public bool IsVisible => isVisible == true;
        public bool IsFocused => isFocused == true;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            canvasGroup = this.RequireComponent<CanvasGroup>();
            canvas = this.RequireComponent<Canvas>();
            this.RequireComponent<GraphicRaycaster>();
        }

        public void SetVisible(bool isNowVisible)
        {
            if (isVisible == null || isNowVisible != IsVisible)
            {
                isVisible = isNowVisible;
                if (isNowVisible)
                {
                    OnBecomeVisible();
                }
                else
                {
                    OnBecomeInvisible();
                }

                // The hook runs before the canvas switches, so OnBecomeVisible runs while the
                // panel is still hidden and OnBecomeInvisible while it is still shown.
                canvas.enabled = isNowVisible;
                canvasGroup.SetVisible(isNowVisible);
            }
        }

        public void SetFocused(bool isNowFocused)
        {
            if (isFocused == null || isNowFocused != IsFocused)
            {
                isFocused = isNowFocused;
                if (isNowFocused)
                {
                    OnBecomeFocused();
                }
                else
                {
                    OnBecomeUnfocused();
                }
            }
        }

        /// <summary>
        /// Called once, when the button is first created and after its Tab has been bound.
        /// </summary>
        protected virtual void SetupTabBarButton(TabBarButton button) { }

        protected virtual void OnBecomeVisible() { }
        protected virtual void OnBecomeInvisible() { }
        protected virtual void OnBecomeFocused() { }
        protected virtual void OnBecomeUnfocused() { }
    }

    /// <summary>
    /// Each method only invokes its matching event; the events are serialized so that listeners can
    /// be wired in the inspector.
    /// </summary>
    [System.Serializable]
    public class TabPanelEvents
    {
        [SerializeField]
        private UnityEngine.Events.UnityEvent onBecomeFocusedEvent = new UnityEngine.Events.UnityEvent();
        [SerializeField]
        private UnityEngine.Events.UnityEvent onBecomeUnfocusedEvent = new UnityEngine.Events.UnityEvent();
        [SerializeField]
        private UnityEngine.Events.UnityEvent onBecomeVisibleEvent = new UnityEngine.Events.UnityEvent();
        [SerializeField]
        private UnityEngine.Events.UnityEvent onBecomeInvisibleEvent = new UnityEngine.Events.UnityEvent();

        public UnityEngine.Events.UnityEvent OnBecomeFocusedEvent => onBecomeFocusedEvent;
        public UnityEngine.Events.UnityEvent OnBecomeUnfocusedEvent => onBecomeUnfocusedEvent;
        public UnityEngine.Events.UnityEvent OnBecomeVisibleEvent => onBecomeVisibleEvent;
        public UnityEngine.Events.UnityEvent OnBecomeInvisibleEvent => onBecomeInvisibleEvent;

        public void OnFocused()
        {
            OnBecomeFocusedEvent.Invoke();
        }

        public void OnUnfocused()
        {
            OnBecomeUnfocusedEvent.Invoke();
        }

        public void OnBecomeVisible()
        {
            OnBecomeVisibleEvent.Invoke();
        }

        public void OnBecomeInvisible()
        {
            OnBecomeInvisibleEvent.Invoke();
        }
    }
}
