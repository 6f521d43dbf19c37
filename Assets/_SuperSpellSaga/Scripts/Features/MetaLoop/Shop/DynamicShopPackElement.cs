/*
 * Abstract subclass of AShopPackElement that adds no members.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public abstract class DynamicShopPackElement : AShopPackElement
    {
    }
}
