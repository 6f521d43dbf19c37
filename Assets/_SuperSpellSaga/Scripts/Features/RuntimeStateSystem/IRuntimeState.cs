namespace Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem
{
    /// <summary>
    /// Marks a class as state that lives for the whole run of the game, kept by the runtime state
    /// model once per class.
    /// </summary>
    public interface IRuntimeState
    {
    }
}
