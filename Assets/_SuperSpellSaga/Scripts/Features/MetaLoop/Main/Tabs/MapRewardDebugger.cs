/*
 * Inspector-driven scenario player for the map tab's transition animations. Context-menu actions
 * show either the live user profile or a serialized test snapshot. PlayScenario first shows a
 * scenario's Start snapshot, then either wraps Start and End in a Reward for the reward-transition
 * signal or builds a MapTransition for the plain transition signal. Stop asks the transition
 * controller to drop its queue and skip the running sequence.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Steps;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Controllers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Coroutines.api;
using UnityEngine;
using Reward = Assets._SuperSpellSaga.Scripts.Meta.Rewards.Reward;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
    public class MapRewardDebugger : MonoBehaviour, ICoroutineHandler
    {
        public PlayerProfileSnapshot testSnapshot;
        public List<ScenarioEntry> Scenarios;
        public MapSnapshotTransitionController MapSnapshotTransitionController;
        public MapTabVisualsController contentController;
        public Vector2                 SourcePosition;

        [ContextMenu("Apply actual profile")]
        public void ShowRealProfile()
        {
            // Wraps the live user from the global IGameState model in a new snapshot, so the map
            // shows real progress rather than the serialized test data.
            contentController.ShowSnapshot(new PlayerProfileSnapshot(GlobalContext.GetModel<IGameState>().User), true);
        }

        [ContextMenu("Apply test snapshot")]
        public void ShowTestSnapshot()
        {
            contentController.ShowSnapshot(testSnapshot, true);
        }

        public void PlayScenario(ScenarioEntry scenario)
        {
            Debug.Log("Showing scenario: " + scenario.Name);
            // Showing Start first puts the map in the scenario's starting state before any
            // signal-driven animation runs.
            contentController.ShowSnapshot(scenario.Start, true);

            if (scenario.HandleAsReward)
            {
                // The reward id is -1, and its details carry the match type and map slot id;
                // Slot?.Id passes null when no slot is assigned in the inspector.
                Reward reward = new Reward(-1, scenario.RewardType, scenario.Start, scenario.End, new RewardDetail(
                                               ERewardDetails.MatchType,
                                               scenario.MatchType), new RewardDetail(
                                               ERewardDetails.MapSlotId,
                                               scenario.Slot?.Id));
                GlobalContext.GetSignal<ScheduleRewardMapTransitionSignal>().Dispatch(reward);
                // Returning here means a scenario dispatches exactly one of the two signals, never
                // both.
                return;
            }

            // The inspector Position is wrapped in a FixedPositionGetter, so the animation source
            // is that fixed point rather than anything looked up on the map.
            MapTransition transition = new()
            {
                PreviousState = scenario.Start,
                NewState      = scenario.End,
                ScrollToSource = scenario.ScrollToSource,
                PositionGetter = new FixedPositionGetter(scenario.Position),
            };

            GlobalContext.GetSignal<ScheduleMapTransitionSignal>().Dispatch(transition);
        }

        [ContextMenu("Stop")]
        public void Stop()
        {
            // Clears any queued transitions and skips the remaining steps of a running one.
            MapSnapshotTransitionController.StopTransition();
        }

        /// <summary>
        /// Serializable so scenarios can be authored as a list in the inspector; HandleAsReward
        /// defaults to true, so new entries take the reward path unless it is unticked.
        /// </summary>
        [Serializable]
        public class ScenarioEntry
        {
            public string              Name;
            public EConditionType      RewardType;
            public MapSlotDefinition   Slot;
            public EMatchTypes         MatchType;

            public PlayerProfileSnapshot Start;
            public PlayerProfileSnapshot End;

            public bool HandleAsReward   = true;
            public Vector2 Position      = Vector2.zero;
            public bool ScrollToSource   = true;
        }
    }

}
