/*
 * Spell charge rule based on chain length: the charge is the chain length times the multiplier
 * plus the additive, floored at zero.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [CreateAssetMenu(fileName = "SpellChargeCalculation_", menuName = "SuperSpellSaga/Spells/Spell Charge/Spell Length")]

    public class SpellLengthSpellChargeCalculationDefinition : ASpellChargeCalculationDefinition
    {
        #region Implement ASpellChargeCalculationDefinition
        
        public override ObscuredInt CalculateSpellCharge(ISpellChain spellChain)
        {
            // Example: a length of 4, multiplier 2 and additive -10 gives -2, which is clamped to
            // 0; an additive of 3 would give 11.
            return (ObscuredInt) Mathf.Max(((int) spellChain.ChainLength * (int) multiplier) + (int) additive, 0);
        }

        #endregion
        #region Editor

        [SerializeField] private ObscuredInt multiplier = 1;
        [SerializeField] private ObscuredInt additive = 0;

        #endregion
    }
}
