/*
 * Asset holding four enum-to-int lookup tables: cast speeds, status-effect durations, execution
 * speeds and token lifetimes. Each table is stored as a concrete nested subclass of
 * SerializedDictionary and exposed as a generic IDictionary. Callers see ordinary dictionary
 * access, while Unity keeps the data in the asset. The numbers come only from the asset's
 * serialized contents. Any enum value that was never entered simply has no key in its table.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Helpers;
using SerializableDictionary.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    [CreateAssetMenu(fileName = "SpellDurations", menuName = "SuperSpellSaga/Spells/Spell Durations")]
    public class SpellDurationDefinitions : ScriptableObject
    {
        #region Fields

        [SerializeField] private CastSpeedLookUp castSpeeds;
        [SerializeField] private StatusEffectDurationLookUp statusEffectDurations;
        [SerializeField] private ExecutionSpeedLookUp executionSpeeds;
        [SerializeField] private TokenLifeTimeLookUp tokenLifeTimes;

        #endregion

        #region Properties

        /// <summary>
        /// Exposes the serialized table through the IDictionary interface. Reads and writes go to
        /// the same object Unity serialized, so changes made at runtime affect every user of this
        /// asset instance.
        /// </summary>
        public System.Collections.Generic.IDictionary<ECastSpeeds, int> CastSpeeds => castSpeeds;

        public System.Collections.Generic.IDictionary<EActiveSpellEffectDurations, int> StatusEffectDurations =>
            statusEffectDurations;

        public System.Collections.Generic.IDictionary<ESpellExecutionSpeeds, int> ExecutionSpeeds => executionSpeeds;
        public System.Collections.Generic.IDictionary<ETokenLifeTimes, int> TokenLifeTimes => tokenLifeTimes;

        #endregion

        #region Nested Classes

        /// <summary>
        /// An empty subclass that exists only to close the generic dictionary over concrete types,
        /// giving the field a non-generic type marked Serializable. The three nested classes below
        /// follow the same pattern.
        /// </summary>
        [Serializable]
        public class CastSpeedLookUp : SerializedDictionary<ECastSpeeds, int>
        {
        }

        [Serializable]
        public class StatusEffectDurationLookUp : SerializedDictionary<EActiveSpellEffectDurations, int>
        {
        }

        [Serializable]
        public class ExecutionSpeedLookUp : SerializedDictionary<ESpellExecutionSpeeds, int>
        {
        }
        
        [Serializable]
        public class TokenLifeTimeLookUp : SerializedDictionary<ETokenLifeTimes, int>
        {
        }

        #endregion
    }
}
