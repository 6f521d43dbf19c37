/*
 * Holds one list of spell category deck rules as its own asset, which SpellTreeDefinition reads
 * through its DeckRules property.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [CreateAssetMenu(fileName = "SpellTreeRulesDefinition", menuName = "SuperSpellSaga/Spells/Spell Tree Rules")]
    public class SpellTreeRulesDefinition : ScriptableObject
    {
        [SerializeField]
        private List<SpellCategoryRule> deckRules;

        public List<SpellCategoryRule> DeckRules
        {
            get { return deckRules; }
        }
    }
}
