namespace Assets._SuperSpellSaga.Scripts.IronSourceSdk
{
    /// <summary>
    /// In app bidding placement IDs. These should not be renamed. And new ones 
    /// added only with consentation from the backend developers.
    /// </summary>
    public enum AdPlacementId
    {
        /// <summary>
        /// The member names are sent as placement ids, which are lowercase with underscores.
        /// Renaming a member changes the id that is sent out.
        /// </summary>
        shop,
        main_menu,
        quest_boost
    }
}
