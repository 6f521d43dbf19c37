namespace Assets._SuperSpellSaga.Scripts.UISystem.View.api
{
    /// <summary>
    /// Data handed to a dialog when it is opened or updated; each dialog reads its own context type.
    /// </summary>
    public interface IDialogContext
    {
    }
}
