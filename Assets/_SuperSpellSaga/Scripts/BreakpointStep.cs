/*
 * Shared, stateless step that finishes on its first update and always refuses to be skipped.
 */
using UnityEngine;

public class BreakpointStep : ISequenceStep
{
    public static readonly BreakpointStep Instance = new BreakpointStep();

    private BreakpointStep()
    {
    }

    public void StartStep()
    {
    }

    public EStepStates UpdateStep(float deltaTime)
    {
        return EStepStates.Finished;
    }

    public bool Skip()
    {
        return false;
    }
}
