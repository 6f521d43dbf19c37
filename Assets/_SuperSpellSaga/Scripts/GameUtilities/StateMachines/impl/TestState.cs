/*
 * A minimal AState subclass that writes a console line with its StateName on enter, exit and
 * update. It shows the order in which a state machine calls its states.
 */
using System;

namespace GameUtilities.StateMachines.impl
{
    public class TestState : AState
    {
        public string StateName = "TestState";

        protected override void EnterState()
        {
            base.EnterState();
            Console.WriteLine("State Enter: " + StateName);
        }

        protected override void ExitState()
        {
            base.ExitState();
            Console.WriteLine("State Exit: " + StateName);
        }

        protected override void UpdateState()
        {
            base.UpdateState();
            Console.WriteLine("State Update: " + StateName);
        }
    }
}
