/*
 * Checks both machines against `RecordingState` instances that share one log list, appending
 * "enter", "update" and "exit" entries. Each test then asserts the exact order of lifecycle calls
 * across states. States and transitions are added before `Start` or `StartSequence`, and the
 * machine is then driven only by `Finish` and `Update` calls.
 */
using System;
using System.Collections.Generic;
using GameUtilities.StateMachines.api;
using GameUtilities.StateMachines.Enums;
using GameUtilities.StateMachines.impl;
using GameUtilities.StateMachines.Linear;
using Xunit;

namespace SuperSpellSaga.Tests.Toolbox
{
    /// <summary>
    /// The graph state machine and the linear state machine.
    /// </summary>
    public class StateMachineTests
    {
        [Fact]
        public void FinishingAStateTakesItsTransition()
        {
            var log = new List<string>();
            var first = new RecordingState("first", log);
            var second = new RecordingState("second", log);
            var machine = new StateMachine();
            machine.AddState(first);
            machine.AddState(second);
            machine.AddStateTransition(new StateTransition(), first, second);

            machine.Start();
            // Finishing the first state takes the unconditional transition at once, with no
            // `Update` call needed.
            first.Finish();

            Assert.Same(second, machine.ActiveState);
            // No "update" entries appear because `Update` is never called, and "exit first"
            // precedes "enter second".
            Assert.Equal(new[] { "enter first", "exit first", "enter second" }, log);
        }

        [Fact]
        public void InterruptingTransitionSwitchesOnUpdateOnceItsConditionHolds()
        {
            var log = new List<string>();
            var idle = new RecordingState("idle", log);
            var alarm = new RecordingState("alarm", log);
            var condition = new SwitchCondition();
            var machine = new StateMachine();
            machine.AddState(idle);
            machine.AddState(alarm);
            // With `InterruptPreviousState` set, the transition may leave idle while idle is still
            // running and unfinished.
            machine.AddStateTransition(new ConditionalStateTransition(condition) { InterruptPreviousState = true }, idle, alarm);
            machine.Start();

            // The condition is still false, so this `Update` keeps idle active.
            machine.Update();
            Assert.Same(idle, machine.ActiveState);

            // Setting the flag does not switch anything by itself; the alarm state is reached on
            // the next `Update`.
            condition.IsOn = true;
            machine.Update();
            Assert.Same(alarm, machine.ActiveState);
        }

        [Fact]
        public void RunningActiveStateCanNotBeRemoved()
        {
            var state = new RecordingState("only", new List<string>());
            var machine = new StateMachine();
            machine.AddState(state);
            machine.Start();

            // While the machine runs with this state active, removal is refused and returns false.
            Assert.False(machine.RemoveState(state));
            machine.Stop();
            Assert.Equal(EStateMachineStates.Stopped, machine.State);
            Assert.True(machine.RemoveState(state));
        }

        [Fact]
        public void StartingWithoutStatesThrows()
        {
            // Starting a machine that has no states throws `NullReferenceException`, as this test
            // expects.
            Assert.Throws<NullReferenceException>(() => new StateMachine().Start());
        }

        [Fact]
        public void LinearMachineRunsItsStatesInOrderUpdatingTheActiveOneAndExitingEachItLeaves()
        {
            var log = new List<string>();
            var first = new RecordingState("first", log);
            var second = new RecordingState("second", log);
            var machine = new LinearStateMachine();
            machine.AddState(first);
            machine.AddState(second);
            var finished = false;
            machine.OnStateMachineFinishedEvent += () => finished = true;

            machine.StartSequence();
            Assert.True(machine.IsRunning);
            // One `Update` logs "update first" only, since just the active state is updated.
            machine.Update();
            first.Finish();
            // Finishing the last state raises `OnStateMachineFinishedEvent`. The log ends at
            // "enter second", so the last state is not exited when the sequence finishes.
            second.Finish();

            Assert.True(finished);
            Assert.Equal(new[] { "enter first", "update first", "exit first", "enter second" }, log);
        }

        /// <summary>
        /// Every instance in a test appends to the same list, which is what records the order
        /// across states.
        /// </summary>
        private class RecordingState : AState
        {
            private readonly string name;
            private readonly List<string> log;

            public RecordingState(string name, List<string> log)
            {
                this.name = name;
                this.log = log;
            }

            protected override void EnterState()
            {
                log.Add("enter " + name);
            }

            protected override void ExitState()
            {
                log.Add("exit " + name);
            }

            protected override void UpdateState()
            {
                log.Add("update " + name);
            }
        }

        /// <summary>
        /// `IsFullfilled` reads the public flag each time the machine checks it, so a test can flip
        /// the condition between updates.
        /// </summary>
        private class SwitchCondition : IStateCondition
        {
            public bool IsOn;

            public bool IsFullfilled()
            {
                return IsOn;
            }
        }
    }
}
