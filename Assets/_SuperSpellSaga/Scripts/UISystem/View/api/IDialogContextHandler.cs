namespace Assets._SuperSpellSaga.Scripts.UISystem.View.api
{
    /// <summary>
    /// Handles the dialog contexts it supports; the resolver asks SupportsContext first.
    /// </summary>
    public interface IDialogContextHandler
    {
        bool SupportsContext(IDialogContext context);

        void HandleContext(IDialogContext context);
    }
}
