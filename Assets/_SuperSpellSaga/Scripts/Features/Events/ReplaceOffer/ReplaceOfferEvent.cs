/*
 * Builds a ReplaceOfferEvent from a backend record. GalbezoEvent.Parse fills the shared fields.
 * The custom parameter keyed "promotedProducts" then holds JSON listing which shop item replaces
 * which, and each entry becomes an OfferData pair of IAP packages from the shop service.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Events.ReplaceOffer
{
    using System.Collections.Generic;
    using Assets._SuperSpellSaga.Scripts.Features.Events.Flare;
    using Network.Data;
    using GameUtilities.Communication.Registries.impl;
    using Meta.Shop.Service;
    using UnityEngine;

    public class ReplaceOfferEvent : FlareEvent
    {
        public List<OfferData> OfferDataList  { get; private set; }

        public static ReplaceOfferEvent Parse(BackendGalbezoEvent toParse)
        {
            ReplaceOfferEvent parsed = new ReplaceOfferEvent();

            GalbezoEvent.Parse(toParse, parsed);
            parsed.OfferDataList = new List<OfferData>();
            IShopService shopService = GlobalContext.GetService<IShopService>();

            BackendStringPair productIdsPair = toParse.customParams.Find((BackendStringPair pair) =>
                pair.valueOne == "promotedProducts");
            BackendReplaceOfferDataList offerDataList =
                JsonUtility.FromJson<BackendReplaceOfferDataList>(productIdsPair.valueTwo);
            foreach (var offerData in offerDataList.value)
            {
                // Each pair is built as (replaced package, new package), both looked up by product
                // id.
                parsed.OfferDataList.Add(new OfferData(shopService.GetIAPPackage(offerData.replaces), shopService.GetIAPPackage(offerData.shopitemid)));
            }

            return parsed;
        }
    }
}
