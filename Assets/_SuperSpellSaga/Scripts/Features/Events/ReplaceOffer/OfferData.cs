/*
 * Holds an old and a new IIAPPackage, both set once by the constructor; nothing in the class
 * changes them afterwards.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Shop;

namespace Assets._SuperSpellSaga.Scripts.Features.Events.ReplaceOffer {
    public class OfferData {
        public IIAPPackage OldProduct { get; private set; }
        
        public IIAPPackage NewProduct { get; private set; }

        public OfferData(IIAPPackage oldProduct, IIAPPackage newProduct) {
            OldProduct = oldProduct;
            NewProduct = newProduct;
        }
    }
}
