/*
 * Stands in for the support tool inside the editor. Its update provider reports the static
 * EditorRequestUpdateProvider.UpdateCount and ignores the refresh flag. Requests for the request
 * list or the help center only write a debug line, Initialize does nothing and SetLanguage only
 * logs the code, so these calls need no order.
 */
using Assets._SuperSpellSaga.Scripts.Support.Helpers;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Support
{
    /// <summary>
    /// The <see cref="ISupportToolImpl"/> implementation to be used when run inside the editor
    /// </summary>
    public class EditorSupportToolImpl : ISupportToolImpl
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(EditorSupportToolImpl));

        private readonly IRequestUpdateProvider updateProvider;

        public EditorSupportToolImpl()
        {
            // One provider is made per instance, and every GetUpdateProvider call returns that
            // same object.
            updateProvider = new EditorRequestUpdateProvider();
        }

        public void Initialize(string userId)
        {
            //Does Nothing Right Now
        }

        public IRequestUpdateProvider GetUpdateProvider()
        {
            return updateProvider;
        }

        public void ShowRequestList()
        {
            LogEditorWarning();
        }
        public void ShowHelpCenter()
        {
            LogEditorWarning();
        }

        public void SetLanguage(string languageCode)
        {
            LOGGER.LogInfo("Changing language of support tool to: {0}", languageCode);
        }

        private void LogEditorWarning()
        {
            LOGGER.LogDebug("Zendesk is not available in the editor.");
        }
    }
}
