/*
 * A Unity asset that can be created from the editor's Create menu and holds editable lists of
 * spell, token and mana definitions. Each list is filled in the inspector.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Debugging.Definitions
{
    [CreateAssetMenu(fileName = "DebugDatabase", menuName = "SuperSpellSaga/Debug/Debug Database")]
    public class DebugSpellDatabase : ScriptableObject
    {
        public List<SpellDefinition> Spells;
        public List<TokenDefinition> Tokens;
        public List<ManaDefinition> ManaTypes;
    }
}
