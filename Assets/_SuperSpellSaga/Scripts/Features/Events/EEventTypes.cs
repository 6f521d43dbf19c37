/*
 * Kinds of game event: season, replace offer, special offer.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Events
{
    public enum EEventTypes
    {
        SeasonEvent,
        ReplaceOfferEvent,
        SpecialOffer
    }
}
