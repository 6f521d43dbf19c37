namespace Assets._SuperSpellSaga.Scripts.UISystem.Input
{
    /// <summary>
    /// Told about every press the input observer reports.
    /// </summary>
    public interface IInputListener
    {
        void OnInput(InputEvent eventData);
    }
}
