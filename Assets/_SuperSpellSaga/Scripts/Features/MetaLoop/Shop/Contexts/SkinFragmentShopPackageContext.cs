/*
 * Shop package context asset for skin fragments that names the hero, the skin and the fragment
 * amount; the private constructor leaves its creation to Unity's asset tools.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts
{
    [CreateAssetMenu(fileName = "SkinFragmentContext", menuName = "SuperSpellSaga/Shop/Context/Skin Fragment Package")]
    public class SkinFragmentShopPackageContext : AShopPackageContext
    {
        public CharacterDefinition Hero;
        public SkinDefinition Skin;
        public int Amount;

        private SkinFragmentShopPackageContext()
        {
        }
    }
}
