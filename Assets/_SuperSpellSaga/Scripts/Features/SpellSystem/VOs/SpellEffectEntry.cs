using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs
{
    /// <summary>
    /// One line of a spell sequence: on which trigger it runs, whom it aims at and which effect it
    /// plays.
    /// </summary>
    [Serializable]
    public class SpellEffectEntry
    {
        [SerializeField]
        private ESpellEffectTriggers trigger;

        [SerializeField]
        private ASpellTargetSelectorDefinition targetSelector;

        [SerializeField]
        private ASpellEffectDefinition effect;

        public ESpellEffectTriggers Trigger
        {
            get { return trigger; }
        }

        public ISpellTargetSelector TargetSelector
        {
            get { return targetSelector; }
        }

        /// <summary>
        /// A new effect chain on every call, as the definition asset is shared.
        /// </summary>
        public ISpellEffect GetEffect()
        {
            return effect.GetEffect();
        }
    }
}
