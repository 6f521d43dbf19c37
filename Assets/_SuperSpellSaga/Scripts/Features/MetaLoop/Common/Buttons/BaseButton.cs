using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons
{
    /// <summary>
    /// Wrapper class around standard <see cref="UnityEngine.UI.Button"/>.
    /// Provides an interface for subscribing to the onButtonClick events
    /// and perform changes associated with visiblity and/or interactivity
    /// of the button
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class BaseButton : AWidget
    {
        #region Widget components

        private Button button;
        #endregion

        private event System.Action clickCallback;


        public void AddListener(System.Action listener)
        {
            // A listener added twice fires twice per click.
            clickCallback += listener;
        }

        public void RemoveListener(System.Action listener)
        {
            clickCallback -= listener;
        }

        public void RemoveAllListeners()
        {
            clickCallback = null;
        }

        public virtual void SetInteractable(bool isInteractable)
        {
            button.interactable = isInteractable;
        }

        public virtual void SetVisible(bool isVisible)
        {
            // The Button sits on this widget's own GameObject, so hiding also deactivates this
            // component.
            button.gameObject.SetActive(isVisible);
        }

        #region implementation of AWidget


        /// <summary>
        /// Initializes <see cref="BaseButton"/>
        /// </summary>
        protected override void InitializeWidget()
        {
            button = GetComponent<Button>();
            // Only this one hook is registered on the Unity button; subscribers live in
            // clickCallback. The button is null until this runs, so SetInteractable and SetVisible
            // fail if called earlier.
            button.onClick.AddListener(OnClick);
        }

        /// <summary>
        /// Destroys <see cref="BaseButton"/>
        /// </summary>
        protected override void DestroyWidget()
        {
            clickCallback = null;
            button.onClick.RemoveListener(OnClick);
        }

        #endregion

        /// <summary>
        /// Method is called once button was pressed
        /// </summary>
        protected virtual void OnClick()
        {
            // clickCallback is null whenever no listener is subscribed, including after
            // RemoveAllListeners or DestroyWidget.
            clickCallback.TryInvoke();
        }
    }
}
