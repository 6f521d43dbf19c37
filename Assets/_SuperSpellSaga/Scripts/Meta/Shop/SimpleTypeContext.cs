/*
 * Immutable IShopPackageTypeContext holding only an id string and a package type, both set once by
 * the constructor.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    public class SimpleTypeContext : IShopPackageTypeContext
    {
        public string Id { get; }
        public EShopPackageType Type { get; }

        public SimpleTypeContext(string id, EShopPackageType type)
        {
            Id = id;
            Type = type;
        }
    }
}
