namespace Assets._SuperSpellSaga.Scripts.UISystem.View.api
{
    /// <summary>
    /// Life cycle of a view: not initialized, initialized, destroyed.
    /// </summary>
    public enum EViewStates
    {
        NotInitialized,
        Initialized,
        Destroyed
    }
}
