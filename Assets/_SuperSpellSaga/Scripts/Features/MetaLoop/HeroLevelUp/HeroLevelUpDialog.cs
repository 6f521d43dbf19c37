/*
 * Presents a hero's level-up with the old and new level, the health gained, and an experience bar
 * that drains from full to empty. OnOpen reads the hero from the dialog context, fills every text
 * in Setup, and sets the animator's IsOpen flag. From then on the animator drives the flow through
 * state events. Entering the progress state starts the drain coroutine, entering the finished
 * state clears isAnimationRunning, and leaving the hide state closes the dialog. A click or the
 * back button either skips the running animation or starts the hide, and each one forces an
 * achievement update.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;
using UnityUtilities.UI.impl;

using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroLevelUp
{
    public class HeroLevelUpDialog : ADialog, INotifyableDialog
    {
        /// <summary>
        /// Hashes of the animator state and parameter names, computed once so that the calls below
        /// pass ints rather than strings.
        /// </summary>
        private static class AnimatorParameters
        {
            public static readonly int FinishedState = Animator.StringToHash("Finished");
            public static readonly int ProgressAnimationState = Animator.StringToHash("ProgressBarAnimation");
            public static readonly int HideState = Animator.StringToHash("Hide");
            public static readonly int IsOpen = Animator.StringToHash("IsOpen");
            public static readonly int SkipTrigger = Animator.StringToHash("Skip");
        }

        [SerializeField]
        private LocalizedTextComponent heroNameTxt;

        [SerializeField]
        private LocalizedTextComponent heroSubtitleTxt;

        [SerializeField]
        private LocalizedTextComponent oldLevelText;

        [SerializeField]
        private LocalizedTextComponent newLevelText;

        [SerializeField]
        private LocalizedTextComponent healthTxt;

        [SerializeField]
        private LocalizedTextComponent healthUpgradeTxt;

        [SerializeField]
        private LocalizedTextComponent progressBarTxt;

        [SerializeField]
        private ProgressBar progressBar;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private HeroAnchor heroAnchor;

        [SerializeField]
        private Button clickArea;

        private Hero character;

        /// <summary>
        /// Spine preview of the hero. Setup destroys any earlier instance before creating a new
        /// one, so repeated opens keep at most one.
        /// </summary>
        private UISpineCharacter characterInstance;

        /// <summary>
        /// XP between the previous level and the current one, as read in Setup. The bar counts down
        /// from this value to 0.
        /// </summary>
        private int requiredXpForLevelUp;
        
        /// <summary>
        /// Sum of requiredXpForLevelUp and the hero's current Xp, set in Setup.
        /// </summary>
        private int totalXp;

        /// <summary>
        /// True from OnOpen until the animator enters the Finished state. It decides whether a
        /// click skips the animation or starts the hide.
        /// </summary>
        private bool isAnimationRunning;
        
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(HeroLevelUpDialog));

        //--------------------------------------------------------------------------
        protected override void InitializeView()
        {
            base.InitializeView();
            
            // The drain starts only when this state is entered, so its timing follows the
            // animation rather than a fixed delay.
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.ProgressAnimationState,
                OnShowProgress);
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.FinishedState,
                OnAnimationFinished);
            // Uses StateLeft on Hide, so the dialog closes only after the hide state has been
            // exited.
            animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, AnimatorParameters.HideState, OnHideFinished);
            
            clickArea.onClick.AddListener(OnClicked);

            Banderole = null;
            CurrencyBar = null;
        }

        //--------------------------------------------------------------------------
        private void OnHideFinished()
        {
            var context = GetContext<HeroLevelUpDialogContext>();
            // The caller's callback runs before the close request. A null context is passed over
            // without invoking anything.
            context?.ClosedCallback.TryInvoke();
            RequestClose();
        }

        //--------------------------------------------------------------------------
        private void OnClicked()
        {
            // Stops any running drain and snaps the bar and text to their end state of 0 out of
            // the requirement, so a skip shows the final values at once.
            StopAllCoroutines();
            progressBar.SetProgress(0.0f);
            progressBarTxt.SetText(new LocalizedText("label_levelProgress_heroLevelUp", 0, requiredXpForLevelUp));

            // While animating, the Skip trigger jumps the animator ahead. Once finished, clearing
            // IsOpen starts the hide, and leaving the hide state then reaches OnHideFinished.
            if (isAnimationRunning)
            {
                animator.SetTrigger(AnimatorParameters.SkipTrigger);
            }
            else
            {
                animator.SetBool(AnimatorParameters.IsOpen, false);
            }
            
            SoundUtility.StopAllSounds(animator);
            
            // Runs on every click, whether it skips the animation or closes the dialog.
            Event_TriggerAchievement();
        }

        //--------------------------------------------------------------------------
        protected override void OnOpen()
        {
            base.OnOpen();
            var context = GetContext<HeroLevelUpDialogContext>();
            character = context.Character;
            Setup(character);
            // Set before IsOpen, so a click right after opening is treated as a skip.
            isAnimationRunning = true;
            animator.SetBool(AnimatorParameters.IsOpen, true);
        }

        //--------------------------------------------------------------------------
        private void Setup(Hero character)
        {
            // A level of 1 or lower has no previous level to show. The exception is only logged,
            // and setup carries on.
            if (character.Level <= 1)
            {
                LOGGER.LogException("Invalid HeroLevelUp",
                    new System.Exception(
                        $"HeroLevelUp opened for hero {character.Definition.name} which has level {character.Level}!"));
            }

            var details = character.Definition.Details;
            heroNameTxt.SetText(new LocalizedText(details.CharacterName));
            heroSubtitleTxt.SetText(new LocalizedText(details.CharacterSubtitle));
            // The old level is derived as Level - 1. For example, a hero at level 5 shows 4 here
            // and 5 as the new level.
            oldLevelText.SetText(new LocalizedText("label_level_heroLevelUp", character.Level - 1));

            // At max level the new level shows a label instead of a number.
            if (character.IsMaxLevel)
            {
                newLevelText.SetText(new LocalizedText("label_maxLevel_heroLevelUp"));
            }
            else
            {
                newLevelText.SetText(new LocalizedText("label_level_heroLevelUp", character.Level));
            }

            // The requirement is read for Level - 1, the level just left, and the text starts at
            // requirement out of requirement.
            requiredXpForLevelUp = character.Definition.GetRequiredXpForLevel(character.Level - 1);
            totalXp = requiredXpForLevelUp + character.Xp;
            progressBarTxt.SetText(new LocalizedText("label_levelProgress_heroLevelUp", requiredXpForLevelUp,
                requiredXpForLevelUp));

            // The bar starts full to match the text set just above.
            progressBar.SetProgress(1.0f);

            var healthPoints = (int)character.HealthPoints;
            // The values are cast to int and the difference is shown as the upgrade. For example,
            // 120 now and 100 before shows 100 with an upgrade of 20.
            var previousHealthPoints = (int)character.Definition.GetHealthPoints(character.Level - 1);

            healthTxt.SetText(new LocalizedNumber(previousHealthPoints));
            healthUpgradeTxt.SetText(new LocalizedRewardAmount(healthPoints - previousHealthPoints));

            if (characterInstance != null)
            {
                Destroy(characterInstance.gameObject);
            }

            // A fresh copy of the active skin's UI prefab is placed in the anchor.
            characterInstance = Instantiate(character.ActiveSkin.LoadUiPrefab());
            heroAnchor.SetHero(characterInstance);
        }

        //--------------------------------------------------------------------------
        private void OnShowProgress()
        {
            // Stops any earlier drain, so re-entering the state restarts from full instead of
            // running two drains at once.
            StopAllCoroutines();
            StartCoroutine(PerformProgressAnimation());
        }

        //--------------------------------------------------------------------------
        private void OnAnimationFinished()
        {
            isAnimationRunning = false;
        }

        //--------------------------------------------------------------------------
        private void Event_PlayLevelUpAnimation()
        {
            characterInstance.PlayLevelUpAnimation();
        }

        //--------------------------------------------------------------------------
        public void Event_TriggerAchievement()
        {
            GlobalContext.GetService<GlobalAchievementService>().ForceAchievementUpdate(EPlayerStatTypes.HeroLevelReached);
        }

        //--------------------------------------------------------------------------
        private System.Collections.IEnumerator PerformProgressAnimation()
        {
            // Reads the length of the current state on layer 0 when the coroutine starts, which
            // sets how long the drain lasts.
            var animationDuration = animator.GetCurrentAnimatorStateInfo(0).length;
            var progressText = new LocalizedText("label_levelProgress_heroLevelUp", totalXp, requiredXpForLevelUp);
            for (var time = 0.0f; time < animationDuration; time += Time.deltaTime)
            {
                var progress = time / animationDuration;
                // XP and the bar fall linearly together. For example, with a requirement of 200
                // and progress at 0.5, the text shows 100/200 and the bar sits at 0.5.
                var currentXp = Mathf.RoundToInt(Mathf.Lerp(requiredXpForLevelUp, 0, progress));
                progressText.SetParameters(currentXp, requiredXpForLevelUp);
                progressBarTxt.SetText(progressText);
                progressBar.SetProgress(1.0f - progress);

                yield return null;
            }

            // The loop stops before progress reaches 1, so the final zero values are set
            // explicitly.
            progressBar.SetProgress(0.0f);
            progressText.SetParameters(0, requiredXpForLevelUp);
            progressBarTxt.SetText(progressText);
        }

        //--------------------------------------------------------------------------
        protected override void OnBackButtonPressed()
        {
            // Back behaves exactly like a click, either skipping or starting the hide.
            OnClicked();
        }

        public bool NotificationAllowed(ENotificationType type)
        {
            // Returns true only for achievement notifications.
            return type == ENotificationType.Achievement;
        }
    }
}
