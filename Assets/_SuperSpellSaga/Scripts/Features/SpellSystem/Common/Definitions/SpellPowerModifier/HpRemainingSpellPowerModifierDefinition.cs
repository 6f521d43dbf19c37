/*
 * Asset that produces a power modifier configured with a hit-point threshold and a power
 * multiplier.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using impl = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellPowerModifier
{
    [CreateAssetMenu(fileName = "SpellPowerModifier_", menuName = "SuperSpellSaga/Spells/Modifier/Hp Below X")]
    public class HpRemainingSpellPowerModifierDefinition : ASpellPowerModifierDefinition<impl.HpRemainingSpellpowerModifier>
    {
        /// <summary>
        /// Has no initializer, so a new asset starts at 0 until it is set in the inspector.
        /// </summary>
        [SerializeField]
        private ObscuredInt maxHitpoints;
        
        /// <summary>
        /// Also has no initializer and starts at 0 on a new asset.
        /// </summary>
        [SerializeField]
        private ObscuredInt powerMultiplier;

       /// <summary>
       /// Passes the entry, then the threshold, then the multiplier.
       /// </summary>
       protected override impl.HpRemainingSpellpowerModifier CreateModifier(SpellEntryAttachment spellEntryAttachment)
        {
            return new impl.HpRemainingSpellpowerModifier(spellEntryAttachment, maxHitpoints, powerMultiplier);
        }
    }
}
