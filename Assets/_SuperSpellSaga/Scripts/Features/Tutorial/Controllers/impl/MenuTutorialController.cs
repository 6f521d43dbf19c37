/*
 * Drives the main menu tutorials: a linear list indexed by the user's tutorial progress, and a set
 * of asynchronous tutorials tracked by id. Start subscribes to progress changes and to the
 * increment signal, then either registers a TimerService callback or destroys the object if
 * everything is already complete. On each timer tick, GetNextTutorial picks a candidate: priority
 * tutorials win, skippable ones are marked done through signals, and the first eligible one is
 * kept as a fallback. StartContextTutorial then registers the candidate's steps with the base
 * controller. tutorialProgress mirrors the highest progress value seen.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals.Menu;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.impl
{
    public class MenuTutorialController : TutorialController
    {
        [SerializeField]
        private AMainMenuTutorialSequenceDefinition[] tutorials;

        [SerializeField]
        private AMainMenuTutorialSequenceDefinition[] asynchronousTutorials;

        private TimerHandle timerHandle;
        /// <summary>
        /// Ids of tutorials this controller has already started; used to block restarts of
        /// tutorials that do not allow them.
        /// </summary>
        private List<int> startetTutorialIds;
        /// <summary>
        /// Starts at -1 so the first observed model value, even 0, replaces it; indexing clamps -1
        /// to 0.
        /// </summary>
        private int tutorialProgress = -1;

        public void Start()
        {
            startetTutorialIds = new List<int>();
            GlobalContext.GetSignal<IncremenetTutorialProgressSignal>().AddListener(OnIncrementTutorialProgress);
            var model = GlobalContext.GetModel<IGameState>().User.TutorialProgress;
            model.Subscribe(OnUpdateTutorialProgress);
            // Called by hand so the current value is taken without waiting for a change
            // notification.
            OnUpdateTutorialProgress(-1, model.Value);
            // Writes int.MaxValue under this key on every Start.
            ObscuredPrefs.SetInt("tutorial_level_index", int.MaxValue);

            if (!IsTutorialCompleted())
            {
                // Registered with 0.125f; the handle is kept so OnDestroy can remove the timer.
                timerHandle = GlobalContext.GetService<TimerService>().AddTimer(OnTimerUpdate, 0.125f, true);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void OnDestroy()
        {
            // Undoes both registrations made in Start; the timer is removed only if one was
            // created.
            GlobalContext.GetModel<IGameState>().User.TutorialProgress.Unsubscribe(OnUpdateTutorialProgress);
            GlobalContext.GetSignal<IncremenetTutorialProgressSignal>().RemoveListener(OnIncrementTutorialProgress);

            if (timerHandle != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(timerHandle);
                timerHandle = null;
            }
        }

        private void OnUpdateTutorialProgress(int oldTutorialProgress, int newTutorialProgress)
        {
            // Only increases are kept, so a lower value from the model never moves
            // tutorialProgress back.
            if (newTutorialProgress > tutorialProgress)
            {
                tutorialProgress = newTutorialProgress;
            }
        }

        // only call it if you update the tutorial at the right time. Please not in the registerd tutorials Finish()!
        private void OnIncrementTutorialProgress()
        {
            // Example: with tutorialProgress 2 and five tutorials, this announces tutorials[2] and
            // requests progress 3; with -1 it announces tutorials[0] and requests 1.
            var progress = Mathf.Max(tutorialProgress, 0);
            if (tutorialProgress < tutorials.Length)
            {
                GlobalContext.GetSignal<OnTutorialProgressUpdatedSignal>().Dispatch(tutorials[progress]);
            }

            // Asynchronous id -1 means no asynchronous tutorial is recorded with this change.
            GlobalContext.GetSignal<SetTutorialProgressSignal>().Dispatch(progress + 1, -1);
        }

        private void OnTimerUpdate()
        {
            if (!IsTutorialCompleted() && CanStartNewTutorial())
            {
                AMainMenuTutorialSequenceDefinition tutorial = GetNextTutorial();

                if (tutorial != null && tutorial.IsReadyToStart())
                {
                    StartContextTutorial(tutorial);
                }
            }
        }

        private bool CanStartNewTutorial()
        {
            // Reduces to not running; a controller that has never started also qualifies.
            return !IsStarted || (IsStarted && !IsRunning);
        }

        private bool IsTutorialCompleted()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            if (user == null)
            {
                return false;
            }
            // Any value above 100 counts as complete, regardless of the tutorial lists.
            if (user.TutorialProgress.Value > 100)
            {
                // some random flag to close the remaining tutorials
                return true;
            }

            if (tutorials != null && user.TutorialProgress.Value < tutorials.Length)
            {
                return false;
            }

            // Once the linear list is done, completion needs at least as many recorded
            // asynchronous ids as asynchronous tutorials; a null list counts as done.
            return asynchronousTutorials == null || user.AsynchronousTutorialProgress.Count >= asynchronousTutorials.Length;
        }

        private AMainMenuTutorialSequenceDefinition GetNextTutorial()
        {
            var user = GlobalContext.GetModel<IGameState>().User;

            if (user == null)
            {
                return null;
            }

            AMainMenuTutorialSequenceDefinition fallbackTutorial = null;

            if (tutorials != null && tutorialProgress < tutorials.Length)
            {
                // The loop body never changes tutorialProgress itself; the value moves only when
                // OnUpdateTutorialProgress receives a higher one.
                while (tutorialProgress < tutorials.Length)
                {
                    // Skippable tutorials are passed over by dispatching the increment signal; the
                    // first one that cannot be skipped becomes the fallback.
                    AMainMenuTutorialSequenceDefinition tutorialDefinition = tutorials[Mathf.Max(tutorialProgress, 0)];
                    if (tutorialDefinition.CanBeSkipped())
                    {
                        GlobalContext.GetSignal<IncremenetTutorialProgressSignal>().Dispatch();
                    }
                    else
                    {
                        fallbackTutorial = tutorialDefinition;
                        break;
                    }
                }
            }

            // The linear candidate is returned at once only if it is both ready and priority;
            // otherwise asynchronous priority tutorials get a chance first.
            if (fallbackTutorial != null && fallbackTutorial.IsReadyToStart() && fallbackTutorial.IsPriority())
            {
                return fallbackTutorial;
            }


            if (asynchronousTutorials != null && user.AsynchronousTutorialProgress.Count < asynchronousTutorials.Length)
            {
                foreach (AMainMenuTutorialSequenceDefinition tutorialDefinition in asynchronousTutorials)
                {
                    // Tutorials whose ids are already recorded on the user are passed over.
                    if (!user.AsynchronousTutorialProgress.Contains((int)tutorialDefinition.Id))
                    {
                        if (tutorialDefinition.CanBeSkipped())
                        {
                            // Keeps the current linear progress and records only this asynchronous
                            // id.
                            GlobalContext.GetSignal<SetTutorialProgressSignal>().Dispatch(user.TutorialProgress.Value,
                                       (int)tutorialDefinition.Id);
                            GlobalContext.GetSignal<OnTutorialProgressUpdatedSignal>().Dispatch(tutorialDefinition);
                        }
                        else if (tutorialDefinition.IsReadyToStart())
                        {
                            if (tutorialDefinition.IsPriority())
                            {
                                return tutorialDefinition;
                            }
                            // A ready non-priority asynchronous tutorial becomes the fallback only
                            // when no linear candidate was found. If the linear candidate exists
                            // but is not ready, it is still returned, and OnTimerUpdate starts
                            // nothing on that tick.
                            if (fallbackTutorial == null)
                            {
                                fallbackTutorial = tutorialDefinition;
                            }
                        }
                    }
                }
            }

            return fallbackTutorial;
        }

        private void StartContextTutorial(AMainMenuTutorialSequenceDefinition tutorial)
        {
            // A tutorial that cannot be started again is ignored once its id is in
            // startetTutorialIds.
            if (!tutorial.CanBeStartetAgain() && startetTutorialIds.Contains((int)tutorial.Id))
            {
                return;
            }

            // The id is recorded only when the steps are actually registered and started.
            if (CanStartNewTutorial())
            {
                startetTutorialIds.Add((int)tutorial.Id);
                RegisterSteps(tutorial.GetTutorialSteps(this));
                StartTutorial();
            }
        }
    }
}
