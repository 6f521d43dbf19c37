/*
 * Hands a special offer event's start and end to the shop service, as StartShopEvent and
 * EndShopEvent, resolving IShopService from GlobalContext on each call.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Service;
using Galbezo.Scripts.Logger;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Events.ReplaceOffer {
    public class SpecialOfferEventHandler : BaseEventHandler<SpecialOfferEvent> {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger (typeof (SpecialOfferEventHandler));
        
        public override void ExecuteStart (SpecialOfferEvent galbezoEvent) {
            GlobalContext.GetService<IShopService>().StartShopEvent(galbezoEvent);
        }

        public override void ExecuteEnd (SpecialOfferEvent galbezoEvent) {
            GlobalContext.GetService<IShopService>().EndShopEvent(galbezoEvent);
        }
    }
}
