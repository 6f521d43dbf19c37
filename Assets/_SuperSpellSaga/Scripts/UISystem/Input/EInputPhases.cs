namespace Assets._SuperSpellSaga.Scripts.UISystem.Input
{
    /// <summary>
    /// Phase of a press: it started (touch down, mouse button down) or finished (released).
    /// </summary>
    public enum EInputPhases
    {
        Started,
        Finished
    }
}
