/*
 * Loading dialog that shows a percentage text, a progress bar and an optional busy indicator while
 * a scene loads, with the back button disabled. The context set before opening decides three
 * things: whether the bar container is visible (Async), whether OnOpen starts the UpdateProgress
 * coroutine (ShouldUpdate), and which callback runs when the renderer reports the dialog opened.
 * Callers send percentages through SetLoadingProgress. The coroutine eases currentProgress toward
 * targetProgress one step per frame and redraws through UpdateLoadingUI, until the dialog closes
 * or 100 is reached.
 */
using System;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Extensions;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SceneLoading
{
    public class SceneLoadingDialog : ADialog
    {
        [SerializeField]
        private GameObject loadingBarContainer;

        [SerializeField]
        private LocalizedTextComponent loadingProgressTxt;

        [SerializeField]
        private ProgressBar loadingProgressBar;
        [SerializeField]
        private float lerpSpeed = 1f;

        [SerializeField]
        private GameObject loadingIndicator;

        private Action dialogOpenedCallback;
        private FixedLocalizedText progressText;
        /// <summary>
        /// Both hold whole percentages: targetProgress is where the display is heading, and
        /// currentProgress is what is shown now.
        /// </summary>
        private int targetProgress;
        private int currentProgress;

        protected override void InitializeView()
        {
            base.InitializeView();
            // Subscribed once here; DestroyView removes the listener only if Renderer is not null.
            Renderer.OnOpened.AddListener(OnDialogOpened);
            if (loadingProgressBar != null)
            {
                loadingProgressBar.SetProgress(0.0f);
            }

            progressText = new FixedLocalizedText("0%");
            if (loadingProgressTxt != null)
            {
                loadingProgressTxt.SetText(progressText);
            }

            ShowLoadingIndicator(false);
        }

        protected override void DestroyView()
        {
            base.DestroyView();
            if (Renderer != null)
            {
                Renderer.OnOpened.RemoveListener(OnDialogOpened);
            }
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            var dialogContext = GetContext<SceneLoadingDialogContext>();
            if (dialogContext != null)
            {
                dialogOpenedCallback = dialogContext.DialogVisibleCallback;
                if (loadingBarContainer != null)
                {
                    // Async decides whether the bar and percentage container is shown; with no
                    // context the container is hidden and no opened callback runs.
                    loadingBarContainer.SetActive(dialogContext.Async);
                    dialogOpenedCallback = dialogContext.DialogVisibleCallback;
                }
            }
            else
            {
                dialogOpenedCallback = null;
                if (loadingBarContainer != null)
                {
                    loadingBarContainer.SetActive(false);
                }
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
            StopAllCoroutines();
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            // Resets the target so progress reported before this open does not carry over.
            targetProgress = 0;
            UpdateLoadingUI(0);
            if (GetContext<SceneLoadingDialogContext>().ShouldUpdate)
            {
                StartCoroutine(UpdateProgress());
            }
        }

        protected override void OnBackButtonPressed()
        {
            // disables back button
        }

        public void SetLoadingProgress(int progress, bool instant = false)
        {
            if (instant)
            {
                targetProgress = progress;
                currentProgress = progress;
                UpdateLoadingUI(currentProgress);
            }
            else
            {
                // Non-instant updates never move the target backwards: reporting 40 after 60 keeps
                // 60. Instant updates can lower it and redraw at once.
                targetProgress = Mathf.Max(progress, targetProgress);
            }
        }

        public void ShowLoadingIndicator(bool isVisible = true)
        {
            loadingIndicator.SetActive(isVisible);
        }

        private void UpdateLoadingUI(int progress)
        {
            // A value of 45 shows as "45%" and fills the bar to 0.45.
            progressText.SetText($"{progress}%");
            loadingProgressTxt.SetText(progressText);

            var progressFloat = progress / 100f;
            loadingProgressBar.SetProgress(progressFloat);
        }

        private void OnDialogOpened()
        {
            dialogOpenedCallback.TryInvoke();
        }

        private IEnumerator UpdateProgress()
        {
            currentProgress = 0;
            while (IsOpen)
            {
                if (currentProgress < targetProgress)
                {
                    var diff = targetProgress - currentProgress;
                    // While the gap is above 10, each frame closes a tenth of it using integer
                    // division; after that, each frame adds one point. Heading from 0 toward 80,
                    // the display reads 8, 15, 21, and so on.
                    if (diff > 10)
                    {
                        currentProgress += diff / 10;
                    }
                    else
                    {
                        ++currentProgress;
                    }

                    // The coroutine exits as soon as the count reaches 100, before the redraw
                    // below.
                    if (currentProgress >= 100)
                    {
                        yield break;
                    }

                    UpdateLoadingUI(currentProgress);
                }

                yield return null;
            }
        }
    }
}
