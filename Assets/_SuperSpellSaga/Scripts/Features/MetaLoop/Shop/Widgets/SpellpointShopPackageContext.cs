/*
 * Data asset for a spell point shop package, naming the spell, the character and the number of
 * points. The private constructor leaves assets and CreateInstance as its only sources.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using UnityEngine;
#pragma warning disable 649

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
    [CreateAssetMenu(fileName = "ShopPackage", menuName = "SuperSpellSaga/Shop/Context/Spellpoint Package")]
    public class SpellpointShopPackageContext : AShopPackageContext
    {
        public SpellDefinition Spell;
        public CharacterDefinition Character;
        public int SpellPoints;

        private SpellpointShopPackageContext()
        {
        }
    }
}
