/*
 * Animates the map from one player profile snapshot to another. ShowTransition restores the
 * previous snapshot, and BuildSequencer then compares old and new state (win count, currencies,
 * stage and area progress, boss, map slots) to produce an ordered list of steps. A Sequencer runs
 * these steps, advanced each frame from Update with Time.deltaTime. Transitions that arrive while
 * a sequence is running wait in a FIFO queue. OnSequencerFinished starts the next queued
 * transition, or clears activeSequencer and raises OnTransitionFinished once the queue is empty.
 * StopTransition empties the queue and skips the steps of the running sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Steps;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Coroutines.api;
using UnityEngine;
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Controllers;
using Sequencer = Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.Sequencer;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
    /// <summary>
    /// Input for one animation: the snapshots before and after, where reward effects originate on
    /// the map, and whether to scroll there first.
    /// </summary>
    public class MapTransition
    {
        public PlayerProfileSnapshot   PreviousState;
        public PlayerProfileSnapshot   NewState;
        public IPositionGetter PositionGetter;
        public bool                    ScrollToSource;
    }

    public class MapSnapshotTransitionController : MonoBehaviour, ICoroutineHandler
    {
        [SerializeField] private Config            config;
        [SerializeField] private MapTabPanel       mapTabPanel;
        [SerializeField] private MapTabVisualsController visualsController;

        /// <summary>
        /// Holds transitions that arrive while another is running; they are started in arrival
        /// order from OnSequencerFinished.
        /// </summary>
        private readonly Queue<MapTransition> transitionQueue = new();
        /// <summary>
        /// Null when idle; reset to null only after the last queued transition has finished.
        /// </summary>
        private          Sequencer            activeSequencer;

        public bool IsInTransition => activeSequencer is {IsRunning: true};

        public event Action OnTransitionFinished;

        /// <summary>
        /// The sequencer has no clock of its own, so steps advance only while this component
        /// receives Unity Update calls.
        /// </summary>
        private void Update()
        {
            if (activeSequencer is {IsRunning: true})
            {
                activeSequencer.Update(Time.deltaTime);
            }
        }

        public void ShowTransition(MapTransition transition)
        {
            // A busy controller queues the transition instead of interrupting the running
            // animation.
            if (activeSequencer is {IsRunning: true})
            {
                transitionQueue.Enqueue(transition);
                return;
            }

            // Restore previous state before starting animation
            visualsController.ShowSnapshot(transition.PreviousState, true);

            var sequencer = BuildSequencer(transition);
            StartSequencer(sequencer);
        }

        public void StopTransition()
        {
            // The queue is cleared before skipping, so if finishing the skipped sequence raises
            // OnSequenceFinished, nothing queued gets started.
            transitionQueue.Clear();

            if (activeSequencer is {IsRunning: true})
            {
                activeSequencer.SkipSteps();
            }
        }

        private void StartSequencer(Sequencer sequencer)
        {
            activeSequencer = sequencer;
            // The handler is subscribed before Start, so a sequence that finishes during Start
            // still reaches OnSequencerFinished.
            sequencer.OnSequenceFinished += OnSequencerFinished;
            sequencer.Start();
        }

        private void OnSequencerFinished()
        {
            if (transitionQueue.Count > 0)
            {
                // Queued transitions start directly from the finished state, without the
                // ShowSnapshot restore that ShowTransition performs.
                MapTransition nextTransition = transitionQueue.Dequeue();
                var sequence = BuildSequencer(nextTransition);
                StartSequencer(sequence);
                return;
            }

            activeSequencer = null;
            OnTransitionFinished.TryInvoke();
        }

        private Sequencer BuildSequencer(MapTransition transition)
        {
            // The initial DelayStep keeps the step list non-empty.
            var steps = new List<ISequenceStep>
            {
                // Wait a bit before animations start
                new DelayStep(0.1f, false)
            };

            PlayerProfileSnapshot oldState = transition.PreviousState;
            PlayerProfileSnapshot newState = transition.NewState;

            // Reward states are derived from each snapshot's time passed and points, so collect
            // and increase cases can be told apart.
            EWinCountRewardStates oldRewardState = WinCountRewardHelper.GetState(transition.PreviousState.WinCountTimePassed,
                                                                                 transition.PreviousState.WinCountPoints);
            EWinCountRewardStates newRewardState = WinCountRewardHelper.GetState(transition.NewState.WinCountTimePassed,
                                                                                 transition.NewState.WinCountPoints);

            // At most one win-count step is added. Collecting wins over increasing. Otherwise
            // points must have been below 5 and risen: old 3 to new 4 adds an increase step, but
            // old 5 to new 6 adds none.
            if (oldRewardState == EWinCountRewardStates.Collectable && newRewardState != EWinCountRewardStates.Collectable)
            {
                var stepData = new WinCountRewardCollectMapRewardStep.Data
                {
                    WinCountPoints = newState.WinCountPoints,
                    WinCountTimePassed = newState.WinCountTimePassed,
                };

                steps.Add(new WinCountRewardCollectMapRewardStep(config.WinCountCollect, stepData));
            }
            else if (oldState.WinCountPoints < 5 && newState.WinCountPoints > oldState.WinCountPoints)
            {
                var stepData = new WinCountIncreaseMapRewardStep.Data
                {
                    SourcePositionGetter = new MapRewardStepPositionGetter(transition.PositionGetter, mapTabPanel),
                    PreviousState        = oldRewardState,
                    PreviousAmount       = oldState.WinCountPoints,
                    NewState             = newRewardState,
                    NewAmount            = newState.WinCountPoints,
                };

                steps.Add(new WinCountIncreaseMapRewardStep(config.WinCount, stepData));
            }

            // New rewards
            {
                // Currency
                int softCurrencyNew = newState.SoftCurrency - oldState.SoftCurrency;
                // Only gains trigger the step. If soft currency drops by 10 while hard currency
                // rises by 1, the step is still added, and it carries the full before and after
                // values of all four currencies.
                int hardCurrencyNew = newState.HardCurrency - oldState.HardCurrency;
                int creditsNew      = newState.Credits      - oldState.Credits;
                int unlockTokensNew = newState.UnlockTokens - oldState.UnlockTokens;

                if (softCurrencyNew > 0 || hardCurrencyNew > 0 || creditsNew > 0 || unlockTokensNew > 0)
                {
                    var stepData = new CurrencyMapRewardStep.Data
                    {
                        SourcePositionGetter      = new MapRewardStepPositionGetter(transition.PositionGetter, mapTabPanel),
                        PreviousSoftCurrency = oldState.SoftCurrency,
                        NewSoftCurrency      = newState.SoftCurrency,
                        PreviousHardCurrency = oldState.HardCurrency,
                        NewHardCurrency      = newState.HardCurrency,
                        PreviousCredits      = oldState.Credits,
                        NewCredits           = newState.Credits,
                        PreviousUnlockTokens = oldState.UnlockTokens,
                        NewUnlockTokens      = newState.UnlockTokens,
                    };

                    steps.Add(new CurrencyMapRewardStep(config.Currency, stepData));
                }

                // Map progress
                AreaWorldState oldWorld = oldState.WorldState;
                AreaWorldState newWorld = newState.WorldState;

                // A changed AreaId takes the area-unlock path; a changed StageId within the same
                // area takes the stage paths.
                bool isAreaUnlocked       = newWorld.AreaId  != oldWorld.AreaId;
                bool isNewStageCompleted  = newWorld.StageId != oldWorld.StageId;

                if (!isAreaUnlocked)
                {
                    // Stage point animation runs only within the same area, and only when the
                    // stage or its points changed.
                    if (isNewStageCompleted || newWorld.StagePoints != oldWorld.StagePoints)
                    {
                        var stepData = new StagePointMapRewardStep.Data
                        {
                            StageId              = oldWorld.StageId,
                            SourcePositionGetter = new MapRewardStepPositionGetter(transition.PositionGetter, mapTabPanel),
                            PreviousStagePoints  = oldWorld.StagePoints,
                            IsLoss               = oldWorld.StagePoints - newWorld.StagePoints > 0
                        };

                        if (oldWorld.StageId != newWorld.StageId)
                        {
                            GameDatabase database = GlobalContext.GetModel<GameDatabaseModel>().Database;

                            // When the stage changed, loss instead means the new stage's MapPoints
                            // in the database are lower than the old stage's.
                            stepData.IsLoss = database.GetStageDefinition(newWorld.StageId).MapPoints <
                                              database.GetStageDefinition(oldWorld.StageId).MapPoints;
                        } 
                        
                        if (isNewStageCompleted)
                        {
                            var previousStageDefinition = GlobalContext.GetService<MapProgressService>()
                                                                       .GetStageDefinition(oldWorld.AreaId,
                                                                                           oldWorld.StageId);

                            // After completing a stage, the bar animates to the old stage's
                            // MapPoints plus Points (e.g. 20 + 10 = 30), not to the new stage's
                            // StagePoints.
                            stepData.NewStagePoints = previousStageDefinition.MapPoints + previousStageDefinition.Points;
                        }
                        else
                        {
                            stepData.NewStagePoints = newWorld.StagePoints;
                        }

                        steps.Add(new StagePointMapRewardStep(config.StagePoints, stepData));
                    }
                }

                if (isAreaUnlocked)
                {
                    var stepData = new AreaUnlockedMapRewardStep.Data
                    {
                        PreviousBossDamage = oldWorld.BossDamage,
                        PreviousArea       = oldWorld.AreaId,
                        PreviousStage      = oldWorld.StageId,
                        NewArea           = newWorld.AreaId,
                        NewBossDamage     = newWorld.BossDamage,
                        StageId           = newWorld.StageId,
                        StagePoints       = newWorld.StagePoints
                    };

                    steps.Add(new AreaUnlockedMapRewardStep(this, config.AreaUnlock, stepData));

                    IInteractionController interactionController = mapTabPanel.MainDialog.InteractionController;
                    
                    // The area sequence is bracketed by disabling interaction at index 0 and
                    // re-enabling it here. Boss and map-slot steps added later therefore run after
                    // the re-enable, and a scroll step inserted later still goes ahead of the
                    // disable.
                    steps.Insert(0, new SetInteractionMapRewardStep(interactionController, this, false));
                    steps.Add(new SetInteractionMapRewardStep(interactionController, this, true));
                }
                else if (isNewStageCompleted)
                {
                    GameDatabase database = GlobalContext.GetModel<GameDatabaseModel>().Database;
                    // StageLost is true when the old stage's MapPoints exceed the new stage's,
                    // using the same database comparison as the stage point step.
                    var                                                                      stepData = new StageUnlockedMapRewardStep.Data
                    {
                        AreaId          = oldWorld.AreaId,
                        PreviousStageId = oldWorld.StageId,
                        NewStageId      = newWorld.StageId,
                        StagePoints     = newWorld.StagePoints,
                        StageLost       = database.GetStageDefinition(oldWorld.StageId).MapPoints > database.GetStageDefinition(newWorld.StageId).MapPoints
                    };

                    steps.Add(new StageUnlockedMapRewardStep(this, config.StageUnlock, stepData));
                }

                // Boss
                if (newWorld.BossAvailable && !oldWorld.BossAvailable)
                {
                    steps.Add(new BossFightUnlockMapRewardStep(this, config.BossUnlock, newWorld.AreaId));
                }

                // Damage animates only when the boss was already available in the same area; an
                // area change carries boss damage in the area-unlock data instead.
                if (!isAreaUnlocked && newWorld.BossAvailable && oldWorld.BossAvailable && newWorld.BossDamage != oldWorld.BossDamage)
                {
                    var stepData = new BossDamageMapRewardStep.Data
                    {
                        AreaId             = newWorld.AreaId,
                        PreviousBossDamage = oldWorld.BossDamage,
                        NewBossDamage      = newWorld.BossDamage
                    };

                    steps.Add(new BossDamageMapRewardStep(this, config.BossDamage, stepData));
                }

                // Map slots
                var slotList = new List<int>(newWorld.MapSlots.Count);
                
                foreach (MapSlotSnapshot newSlot in newWorld.MapSlots)
                {
                    // Slots are matched by definition id; a null result means the slot did not
                    // exist in the old world and counts as changed.
                    MapSlotSnapshot oldSlot = oldWorld.GetSlotSnapshot(newSlot.SlotDefinitionId);

                    if (HasMapSlotChanged(oldSlot, newSlot))
                    {
                        slotList.Add(newSlot.SlotDefinitionId);
                    }
                }

                if (slotList.Count > 0)
                {
                    var stepData = new MapSlotsMapRewardStep.Data {UpdatedSlots = slotList};

                    steps.Add(new MapSlotsMapRewardStep(this, config.MapSlots, stepData));
                }
            }

            // Since the delay step is always present, the scroll step is added whenever
            // ScrollToSource is set, even if no reward step was produced.
            if (transition.ScrollToSource && steps.Count > 0)
            {
                steps.Insert(0,
                             new ScrollToSourceMapRewardStep(config.Scrolling,
                                                             new MapRewardStepPositionGetter(transition.PositionGetter, mapTabPanel)));
            }

            return new Sequencer(steps);
        }

        /// <summary>
        /// Changed means the slot is new, a reward appeared, or both snapshots hold rewards with
        /// different DefinitionIds; a removed or identical reward is not a change.
        /// </summary>
        private bool HasMapSlotChanged(MapSlotSnapshot oldState, MapSlotSnapshot newState)
        {
            if (oldState == null)
            {
                return true;
            }

            if (!oldState.HasReward && newState.HasReward)
            {
                return true;
            }

           return oldState.HasReward && newState.HasReward && oldState.Reward.DefinitionId != newState.Reward.DefinitionId;
        }

        /// <summary>
        /// Per-step settings, each passed unchanged to the constructor of its matching step type in
        /// BuildSequencer.
        /// </summary>
        [Serializable]
        public class Config
        {
            public ScrollToSourceMapRewardStep.Config Scrolling;
            public CurrencyMapRewardStep.Config       Currency;
            public WinCountIncreaseMapRewardStep.Config WinCount;
            public WinCountRewardCollectMapRewardStep.Config WinCountCollect;
            public StagePointMapRewardStep.Config     StagePoints;
            public StageUnlockedMapRewardStep.Config  StageUnlock;
            public BossFightUnlockMapRewardStep.Config BossUnlock;
            public BossDamageMapRewardStep.Config     BossDamage;
            public AreaUnlockedMapRewardStep.Config   AreaUnlock;
            public MapSlotsMapRewardStep.Config       MapSlots;
        }
    }
}
