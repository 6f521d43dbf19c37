/// <summary>
/// Step that waits until the accumulated update time reaches secondsToWait, restarting the
/// countdown in each StartStep. A zero wait ends on the first update, and Skip only reports the
/// constructor's flag without touching the timer.
/// </summary>
public class DelayStep : ISequenceStep
{
    private readonly bool skipable;
    private readonly float secondsToWait;
    private float remainingTime;

    public DelayStep(float secondsToWait, bool isSkippable)
    {
        skipable = isSkippable;
        this.secondsToWait = secondsToWait;
    }

    public void StartStep()
    {
        remainingTime = secondsToWait;
    }

    public EStepStates UpdateStep(float deltaTime)
    {
        remainingTime -= deltaTime;
        if (remainingTime <= 0)
            return EStepStates.Finished;
        return EStepStates.Running;
    }

    public bool Skip()
    {
        return skipable;
    }
}
