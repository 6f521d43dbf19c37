using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    /// <summary>
    /// Token that gives a player more mana on their board.
    /// </summary>
    [CreateAssetMenu(fileName = "SpellEffect_BonusManaCardsBuff", menuName = "SuperSpellSaga/Spells/Effects/Bonus Mana Card Buff", order = 66)]
    public class BonusManaCardsTokenEffectDefinition : ATokenEffectDefinition
    {
        /// <summary>
        /// How many more mana cards will be spawned
        /// </summary>
        [SerializeField] 
        private ObscuredInt bonusManaCards;
        
        /// <summary>
        /// Bonus mana is delivered through the spell power modifier path. Each call creates new
        /// modifier and effect objects.
        /// </summary>
        public override ITokenEffect GetEffect()
        {
            //A spellpower modifier of bonus mana
            ISpellPowerModifier bonusManaModifier = new BonusManaSpellPowerModifier(bonusManaCards);
        
            //In a token effect of spellpower modification
            return new SpellPowerModifierTokenEffect(bonusManaModifier);
        }
    }
}
