/*
 * Asset listing the values shown for a spell chain. Each SpellChainInfoValue pairs a value
 * definition, which holds an icon and color, with a value provider. Two flags, both true by
 * default, control whether the value appears while a chain is being selected and during the cast.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs.EffectParameters;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs.EffectParameters.Communication;
using JetBrains.Annotations;
using Galbezo.Scripts.Core.Extensions;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [CreateAssetMenu(fileName = "SpellChainInfo_", menuName = "SuperSpellSaga/Spells/SpellChain Info")]
    public class SpellChainInfoDefinition : ScriptableObject
    {
        #region Editor

        [SerializeField] private List<SpellChainInfoValue> values;

        /// <summary>
        /// Returns the serialized list itself, so additions or removals by callers change the
        /// asset's list.
        /// </summary>
        public List<SpellChainInfoValue> Values => values;

        #endregion
    }

    [Serializable]
    public class SpellChainInfoValue
    {
        #region Editor

        [SerializeField] private SpellChainValueDefinition valueDefinition;
        [SerializeField] private bool showWhileSelecting = true;
        [SerializeField] private bool showDuringCast = true;
        [SerializeField] private SpellChainValueProviderDefinition valueProvider;

        public bool ShowWhileSelecting => showWhileSelecting;

        public bool ShowDuringCast => showDuringCast;

        public SpellChainValueProviderDefinition ValueProvider => valueProvider;

        public SpellChainValueDefinition ValueDefinition => valueDefinition;

        #endregion
    }
}
