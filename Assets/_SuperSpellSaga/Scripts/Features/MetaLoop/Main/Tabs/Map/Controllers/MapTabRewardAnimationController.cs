/*
 * Keeps the map tab's visuals in step with profile changes and with queued map transitions. Live
 * profile updates redraw the map from a snapshot. Transitions stored in the runtime state are
 * replayed when the tab gains focus, or at once if the tab is already focused when one is
 * scheduled. While a transition plays, automatic profile updates are paused. When it finishes they
 * resume with a forced update, and the map is redrawn with animation. The constructor registers
 * six listeners that Dispose must remove.
 */
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Controllers
{
    public class MapTabRewardAnimationController
    {
        private readonly MapTabPanel widget;
        private readonly MapSnapshotTransitionController transitionController;
        private readonly MapTabVisualsController visualsController;
        private readonly PlayerProfileUpdateNotifier updateNotifier;
        private readonly object updateAnchor;

        public MapTabRewardAnimationController(MapTabPanel widget,
                                               MapSnapshotTransitionController transitionController,
                                               MapTabVisualsController visualsController,
                                               PlayerProfileUpdateNotifier notifier,
                                               object updateAnchor)
        {
            this.widget = widget;
            this.transitionController = transitionController;
            this.visualsController = visualsController;
            updateNotifier = notifier;
            this.updateAnchor = updateAnchor;

            // Subscriptions made here are undone one for one in Dispose; skipping Dispose leaves
            // the controller reachable from these events.
            updateNotifier.UpdateEvent += OnPlayerProfileUpdated;
            transitionController.OnTransitionFinished += OnTransitionFinished;
            GlobalContext.GetSignal<MapTransitionScheduledSignal>().AddListener(OnTransitionScheduled);

            widget.TabEvents.OnBecomeFocusedEvent.AddListener(OnTabFocused);
            widget.TabEvents.OnBecomeUnfocusedEvent.AddListener(OnTabLostFocus);
            widget.TabEvents.OnBecomeVisibleEvent.AddListener(OnTabBecomeVisible);
        }

        public void Dispose()
        {
            GlobalContext.GetSignal<MapTransitionScheduledSignal>().RemoveListener(OnTransitionScheduled);
            transitionController.OnTransitionFinished -= OnTransitionFinished;
            widget.TabEvents.OnBecomeFocusedEvent.RemoveListener(OnTabFocused);
            widget.TabEvents.OnBecomeUnfocusedEvent.RemoveListener(OnTabLostFocus);
            widget.TabEvents.OnBecomeVisibleEvent.RemoveListener(OnTabBecomeVisible);

            updateNotifier.UpdateEvent -= OnPlayerProfileUpdated;
        }

        private void OnPlayerProfileUpdated(User profile)
        {
            // Redraws from a snapshot of the updated profile, without animation.
            var stateSnapshot = new PlayerProfileSnapshot(profile);
            visualsController.ShowSnapshot(stateSnapshot, false);
        }

        private void OnTransitionScheduled(MapTransition transition)
        {
            // When the tab is unfocused, the transition stays in the runtime queue and
            // OnTabFocused plays it later.
            if (widget.IsFocused)
            {
                var runtimeModel = GlobalContext.GetModel<IRuntimeStateModel>();
                var runtimeState = runtimeModel.GetRuntimeState<MapTabRuntimeState>();

                // Removed from the queue before playing, so the next focus does not replay it.
                runtimeState.ScheduledTransitions.Remove(transition);

                ShowTransition(transition);
            }
        }

        private void ShowTransition(MapTransition transition)
        {
            // Updates are paused before the transition starts and resumed in OnTransitionFinished,
            // so the old state stays on screen while it animates.
            updateNotifier.DisableAutomaticUpdate(updateAnchor);
            transitionController.ShowTransition(transition);
            widget.IsInTransition = true;
        }

        private void OnTransitionFinished()
        {
            updateNotifier.EnableAutomaticUpdate(updateAnchor);
            // Forcing the update right after resuming makes the notifier publish the profile state
            // that was held back during the transition.
            updateNotifier.ForceUpdate();
            visualsController.ShowCurrentState(true);
            // Re-enables main dialog interaction under this controller's key.
            widget.MainDialog.InteractionController.SetInteractable(this, true);
            widget.IsInTransition = false;
        }

        private void OnTabBecomeVisible()
        {
            var runtimeModel = GlobalContext.GetModel<IRuntimeStateModel>();
            var runtimeState = runtimeModel.GetRuntimeState<MapTabRuntimeState>();
            if (runtimeState.ScheduledTransitions.Count > 0)
            {
                // With transitions pending, the tab first shows the state from before the first
                // one, so its animation starts from what the player last saw.
                visualsController.ShowSnapshot(runtimeState.ScheduledTransitions[0].PreviousState, false);
            }
            else
            {
                visualsController.ShowCurrentState(false);
                // Otherwise shows the current state and jumps instantly to the current stage.
                widget.WorldWidget.Scroller.ScrollToStage(widget.WorldWidget.State.StageId, ScrollParams.Instant());
            }
        }

        private void OnTabFocused()
        {
            // Currency auto-update is paused under this controller's key while the tab has focus,
            // and resumed in OnTabLostFocus.
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, false);

            var runtimeModel = GlobalContext.GetModel<IRuntimeStateModel>();
            var runtimeState = runtimeModel.GetRuntimeState<MapTabRuntimeState>();
            if (runtimeState.ScheduledTransitions.Count > 0)
            {
                // Each queued transition is handed to the transition controller in list order; the
                // list is cleared only after the loop, because changing a List during foreach
                // throws.
                foreach (var transition in runtimeState.ScheduledTransitions)
                {
                    ShowTransition(transition);
                }

                runtimeState.ScheduledTransitions.Clear();
            }
            else if (!transitionController.IsInTransition)
            {
                visualsController.ShowCurrentState(true);
            }
        }
        
        private void OnTabLostFocus()
        {
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, true);
            // Stops any running transition when the player leaves the tab.
            transitionController.StopTransition();
        }
    }
}
