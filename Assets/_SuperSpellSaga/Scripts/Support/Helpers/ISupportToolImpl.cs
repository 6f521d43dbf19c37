namespace Assets._SuperSpellSaga.Scripts.Support.Helpers
{
    /// <summary>
    /// The support tool behind the support service: its screens, its language and its update
    /// count.
    /// </summary>
    public interface ISupportToolImpl
    {
        void Initialize(string userId);

        IRequestUpdateProvider GetUpdateProvider();

        void ShowRequestList();

        void ShowHelpCenter();

        void SetLanguage(string languageCode);
    }
}
