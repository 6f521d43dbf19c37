namespace Assets._SuperSpellSaga.Scripts.UISystem.View.api
{
    /// <summary>
    /// Components below a dialog that are told when the dialog is shown or hidden.
    /// </summary>
    public interface IDialogVisibilityListener
    {
        void OnDialogBecomesVisible();

        void OnDialogBecomesInvisible();
    }
}
