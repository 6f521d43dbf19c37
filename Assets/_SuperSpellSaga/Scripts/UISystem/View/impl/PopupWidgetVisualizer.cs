/*
 * Animated popup that closes itself on input. It listens to the InputService from Start to
 * OnDestroy and hides when the configured input phase arrives, either anywhere or only outside
 * itself. An anchor object identifies who opened it, so showing again with the same anchor hides
 * it. Input versions keep one input from both opening and closing the popup.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.Input;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Events;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.UISystem.View.impl
{
    public class PopupWidgetVisualizer : AnimatedWidgetVisualizer, IInputListener
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(PopupWidgetVisualizer));

        public UnityEvent OnClosePopup;

        [SerializeField]
        private EInputPhases closeInputPhase = EInputPhases.Finished;

        /// <summary>
        /// When false, input whose target is inside this popup's hierarchy doesn't close it; input
        /// with a missing target still does.
        /// </summary>
        [SerializeField]
        private bool closeAlways = true;
        [SerializeField]

        private bool startClosed = true;
        [SerializeField]
        private bool instantPopUpHide;

        public bool DisableListening { get; set; }

        /// <summary>
        /// Input version last acted on by Show or OnInput. Example: a tap with version 5 calls
        /// Show, which stores 5, so that tap's own Finished event is skipped. A later tap 6 closes
        /// the popup and stores 6, so if tap 6 also calls Show here, the popup does not reopen.
        /// </summary>
        private int lastUsedInputVersion = -1;

        /// <summary>
        /// Who opened the popup; kept until the Hidden state starts.
        /// </summary>
        private object anchor;

        /// <summary>
        /// With startClosed, the hidden state is forced instantly and the animator is stepped so
        /// the popup starts out hidden.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if(startClosed)
            {
                Hide(true);
                Animator.Update(float.Epsilon);
            }
        }

        protected virtual void Start()
        {
            GlobalContext.GetService<InputService>().Observer.AddListener(this);
        }

        protected virtual void OnDestroy()
        {
            GlobalContext.GetService<InputService>().Observer.RemoveListener(this);
        }

        public void OnInput(InputEvent eventData)
        {
            if (IsVisible && !DisableListening && eventData.Phase == closeInputPhase && lastUsedInputVersion != eventData.InputVersion && (closeAlways || (bool)eventData.Target == false || !eventData.Target.transform.IsChildOf(transform)))
            {
                lastUsedInputVersion = eventData.InputVersion;
                Hide(instantPopUpHide);
            }
        }

        /// <summary>
        /// These hide rather than override the base methods. Calls through a WidgetVisualizer or
        /// AnimatedWidgetVisualizer reference still reach the anchorless base Show.
        /// </summary>
        [Obsolete("Use the anchored variant 'Show(object, bool)' instead.", true)]
        public void Show(bool instant)
        {
            LOGGER.LogWarning("'Show' invoked without anchor on object: " + gameObject.name + ".\nUse 'Show(object, bool) instead.");
            Show(null, instant);
        }

        [Obsolete("Use the anchored variant 'Toggle(object)' instead.", true)]
        public void HideAndAnimateShow()
        {
            LOGGER.LogWarning("'HideAndAndimateShow' invoked without anchor on object: " + gameObject.name + ".\nUse 'Toggle(object) instead.");
            Toggle(null);
        }

        /// <summary>
        /// Hides if the popup is fully visible or was opened by this same anchor. Otherwise it
        /// hides, steps the animator and shows for the new anchor. A popup fully open for a
        /// different anchor just closes.
        /// </summary>
        public void Toggle(object anchor)
        {
            if (IsCompletelyVisible || (this.anchor != null && this.anchor == anchor))
            {
                Hide(instantPopUpHide);
            }
            else
            {
                Hide(instantPopUpHide);
                Animator.Update(float.Epsilon);
                Show(anchor, instant: false);
            }
        }

        /// <summary>
        /// The same non-null anchor hides the popup with animation. Otherwise it shows only when
        /// not already visible and when the current input version hasn't been used. A visible popup
        /// is not re-anchored.
        /// </summary>
        public void Show(object anchor, bool instant)
        {
            if (this.anchor != null && this.anchor == anchor)
            {
                Hide(instant: false);
                return;
            }

            if (!IsVisible)
            {
                var inputVersion = GlobalContext.GetService<InputService>().Observer.GetInputVersion();
                if (inputVersion != lastUsedInputVersion)
                {
                    lastUsedInputVersion = inputVersion;
                    base.Show(instant);
                    this.anchor = anchor;
                }
            }
        }

        protected override void OnHideFinished()
        {
            OnClosePopup?.Invoke();
            anchor = null;
        }
    }
}
