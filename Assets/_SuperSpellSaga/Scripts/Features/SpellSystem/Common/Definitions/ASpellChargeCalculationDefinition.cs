/*
 * Abstract asset base for rules that turn a spell chain into a spell charge, returned as an
 * ObscuredInt. It also holds editor notes and a ManaDropProjector reference for subclasses to
 * share.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    public abstract class ASpellChargeCalculationDefinition : ScriptableObject
    {
        #region Public Methods

        public abstract CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CalculateSpellCharge(
            ISpellChain spellChain);

        #endregion

        #region Editor

        [TextArea(3, 6)] public string Notes;
        [SerializeField] private ManaDropProjector customProjector;

        public ManaDropProjector CustomManaDropProjector => customProjector;

        #endregion
    }
}
