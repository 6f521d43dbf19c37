/*
 * Turns a backend event record into a GalbezoEvent according to its eventType string. SpecialOffer
 * records go to SpecialOfferEvent.Parse with the given priority; every other type goes to
 * GalbezoEvent.Parse, and priority is not used.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Events
{
    using System;
    using ReplaceOffer;
    using Network.Data;
    using Galbezo.Scripts.Logger;

    using Meta.Shop;
    using Meta.Shop.Service;
    using GameUtilities.Communication.Registries.impl;

    public static class EventParser
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(EventParser));

        public static GalbezoEvent Parse(BackendGalbezoEvent eventData,int priority)
        {
            // Enum.Parse needs the eventType string to match an EEventTypes member name exactly,
            // case included.
            EEventTypes eventType = (EEventTypes)Enum.Parse(typeof(EEventTypes), eventData.eventType);
            try
            {
                switch (eventType)
                {
                    case EEventTypes.SeasonEvent:
                        return GalbezoEvent.Parse(eventData);
                    case EEventTypes.ReplaceOfferEvent:
                        return GalbezoEvent.Parse(eventData);
                    case EEventTypes.SpecialOffer:
                        return SpecialOfferEvent.Parse(eventData,priority);
                    default:
                        return GalbezoEvent.Parse(eventData);
                }
            }
            catch (Exception exception)
            {
                // A failure inside the switch is logged with the event id and turned into a null
                // result, so callers must handle null.
                LOGGER.LogException("ParseEventException",new Exception("Failed to parse event: " + eventData.eventId, exception));
                return null;
            }
        }
    }
}
