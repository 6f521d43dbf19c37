using System;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General
{
    /// <summary>
    /// Shows a hint panel with a title and a text (a null key hides that part), optionally a
    /// context panel (whose areas stay clickable) and an image. Without a finish condition the
    /// step ends when the player taps the panel; with one, when the condition holds. Taps are
    /// ignored during the input delay. A skip condition, when it holds, also ends the step; the
    /// exit listener runs as the step ends. A guided step opens the player's input (in a match the
    /// levels close it again where the player is to wait, and await casts after or during a hint).
    /// </summary>
    public class GuidedUiTutorialStep : ITutorialStep
    {
        private readonly string uiPanelPrefab;
        private readonly string titleKey;
        private readonly string textKey;
        private readonly string contextPanelPrefab;
        private readonly string imagePrefab;
        private readonly Func<bool> finishCondition;
        private readonly Action onStartDialogue;
        private readonly Action exitListener;
        private readonly Func<bool> skipCondition;

        private float inputDelay;
        private float textDelay;

        private Action<TutorialUiContextPanelScript> contextConfigCallback;

        /// <summary>
        /// startChecker is the finish condition; executionListener runs once the panel is shown.
        /// </summary>
        public GuidedUiTutorialStep(string uiPanelPrefab, string headerLocalisationKey = null,
            string messageLocalisationKey = null, string contextPrefab = null, string imagePrefab = null,
            Func<bool> startChecker = null, Action executionListener = null, Action exitListener = null,
            Func<bool> skipCondition = null)
        {
            this.uiPanelPrefab = uiPanelPrefab;
            titleKey = headerLocalisationKey;
            textKey = messageLocalisationKey;
            contextPanelPrefab = contextPrefab;
            this.imagePrefab = imagePrefab;
            finishCondition = startChecker;
            onStartDialogue = executionListener;
            this.exitListener = exitListener;
            this.skipCondition = skipCondition;
        }

        /// <summary>
        /// Seconds after showing the panel during which taps do not end the step.
        /// </summary>
        public GuidedUiTutorialStep SetInputDelay(float seconds)
        {
            inputDelay = seconds;
            return this;
        }

        /// <summary>
        /// The title and text appear this many seconds after the panel, e.g. once an animation
        /// started with the step has played.
        /// </summary>
        public GuidedUiTutorialStep SetTextDelay(float seconds)
        {
            textDelay = seconds;
            return this;
        }

        /// <summary>
        /// Called with the context panel instance before it is shown, e.g. to tell it what to
        /// point at.
        /// </summary>
        public GuidedUiTutorialStep SetContextConfigCallback(Action<TutorialUiContextPanelScript> callback)
        {
            contextConfigCallback = callback;
            return this;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            AssetLoadingService assets = GlobalContext.GetService<AssetLoadingService>();
            TutorialUIPanelScript panel = UnityEngine.Object.Instantiate(assets.LoadAsset<TutorialUIPanelScript>(uiPanelPrefab));
            controller.AttachToCanvas(panel.gameObject);
            GlobalContext.GetSignal<SetInputAllowedSignal>().Dispatch(true);

            if (!string.IsNullOrEmpty(contextPanelPrefab))
            {
                TutorialUiContextPanelScript contextPanel = panel.SetContextPanel(assets.LoadAsset<TutorialUiContextPanelScript>(contextPanelPrefab));
                if (contextConfigCallback != null)
                {
                    contextConfigCallback(contextPanel);
                }
                contextPanel.OnShow();
                panel.SetClickableAreas(contextPanel.ClickableAreas);
            }
            else
            {
                panel.SetClickableAreas(null);
            }

            if (!string.IsNullOrEmpty(imagePrefab))
            {
                UnityEngine.Object.Instantiate(assets.LoadAsset<GameObject>(imagePrefab), panel.ImagePanel, false);
            }

            if (textDelay <= 0f)
            {
                panel.ShowText(titleKey, textKey);
            }
            if (onStartDialogue != null)
            {
                onStartDialogue();
            }
            if (textDelay > 0f)
            {
                yield return new WaitForSeconds(textDelay);
                panel.ShowText(titleKey, textKey);
            }

            float shownSince = Time.time;
            bool clicked = false;
            void OnClicked()
            {
                if (Time.time - shownSince >= inputDelay)
                {
                    clicked = true;
                }
            }
            panel.OnClick.AddListener(OnClicked);

            while ((finishCondition != null ? !finishCondition() : !clicked)
                   && (skipCondition == null || !skipCondition()))
            {
                yield return null;
            }

            panel.OnClick.RemoveListener(OnClicked);
            if (exitListener != null)
            {
                exitListener();
            }
            UnityEngine.Object.Destroy(panel.gameObject);
        }
    }
}
