/*
 * Typed signal with one SpecialOfferEvent payload; it adds no members.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Events.Signals
{
    using Assets._SuperSpellSaga.Scripts.Features.Events.ReplaceOffer;
    using UnityUtilities.Communication.Signals.impl;

    public class PurchasedPromotionSignal : Signal<SpecialOfferEvent>
    {
    }
}
