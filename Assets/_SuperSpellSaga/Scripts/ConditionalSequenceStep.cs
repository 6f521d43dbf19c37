/// <summary>
/// Step that keeps running until other code sets IsFullfilled, then finishes on the next update; it
/// cannot be skipped.
/// </summary>
public class ConditionalSequenceStep : ISequenceStep
{
    public bool IsFullfilled { get; set; }

    public void StartStep()
    {
    }

    public EStepStates UpdateStep(float deltaTime)
    {
        if (!IsFullfilled) return EStepStates.Running;

        return EStepStates.Finished;
    }

    public bool Skip()
    {
        return false;
    }
}
