/*
 * Serializable spell slot inside a spell tree. It holds a spell reference, a slot Id, an unlock
 * level, a default slot index and a status. The public fields are also exposed through read-only
 * properties.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [Serializable]
    public class SpellTreeSpell
    {
        /// <summary>
        /// FormerlySerializedAs keeps assets that stored this value under the old field name
        /// "Spell" loading into it.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("Spell")]
        public EffectSystem.VOs.SpellDefinition spell;

        /// <summary>
        /// Starts at -1 until an Id is assigned. SpellTreeDefinition matches slots against this
        /// value.
        /// </summary>
        [SerializeField]
        public ObscuredInt id = -1;

        public ObscuredInt Id
        {
            get { return id; }
        }

        public EffectSystem.VOs.SpellDefinition Spell
        {
            get { return spell; }
        }

        /// <summary>
        /// -1 by default. SpellTreeDefinition.HasSpell treats any negative value as the spell not
        /// being in the tree.
        /// </summary>
        [SerializeField]
        public int spellUnlockLevel = -1;

        [SerializeField]
        public int defaultSlotIndex = -1;

        public int DefaultSlotIndex
        {
            get { return defaultSlotIndex; }
        }

        public int SpellUnlockLevel
        {
            get { return spellUnlockLevel; }
        }
        
        /// <summary>
        /// New slots start as RELEASED.
        /// </summary>
        [SerializeField] 
        private ESpellSlotState status = ESpellSlotState.RELEASED;

        public ESpellSlotState Status
        {
            get { return status; }
        }
    }
}
