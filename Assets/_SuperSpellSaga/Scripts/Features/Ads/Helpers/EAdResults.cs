/*
 * Possible outcomes of an ad, with None as the default value 0.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers
{
    public enum EAdResults
    {
        None,
        Succeeded,
        ErrorOccured,
        NotRewarded,
        NotAvailable,
        Declined
    }
}
