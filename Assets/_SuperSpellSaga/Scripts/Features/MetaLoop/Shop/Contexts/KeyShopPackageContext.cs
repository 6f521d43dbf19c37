/*
 * Shop package context asset granting an amount of keys tied to one hero definition, and made as
 * an asset rather than with new.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts
{
    [CreateAssetMenu(fileName = "ShopPackage", menuName = "SuperSpellSaga/Shop/Context/Key Package")]
    public class KeyShopPackageContext : AShopPackageContext
    {
        public CharacterDefinition Hero;
        public int Amount;

        private KeyShopPackageContext()
        {
        }
    }
}
