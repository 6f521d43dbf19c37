namespace Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers
{
    /// <summary>
    /// Member names are lowercase, so ToString yields these exact lowercase words.
    /// </summary>
    public enum AdViewAction //requestads, fillads, ad(offered, declined, played, finished)
    {
        /// <summary>
        /// Renaming a member changes its ToString text.
        /// </summary>
        request,
        fill,
        offered,
        declined,
        played,
        finished
    }
}
