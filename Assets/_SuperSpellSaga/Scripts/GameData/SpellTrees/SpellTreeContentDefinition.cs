/*
 * Declares two assets: a spell tree content asset, with a spells-per-level rate, a starting deck
 * and unlockable slots, all given as spell categories and read-only from code; and a draft asset
 * that points to one content asset and keeps its own spell array. The draft's spells can be
 * replaced in code while its content reference stays fixed.
 */
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions.Visitor;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;

namespace Assets._SuperSpellSaga.Scripts.GameData.SpellTrees
{
    [CreateAssetMenu(fileName = "SpellTreeContentDefinition_", menuName = "SuperSpellSaga/Spells/Spell Tree Content")]
    public class SpellTreeContentDefinition:ADefinition
    {
        /// <summary>
        /// A float that defaults to 2 for new assets, so fractional rates are allowed.
        /// </summary>
        [SerializeField] private float spellsPerLevel = 2;        
        [SerializeField] private SpellCategoryDefinition[] startDeck;
        [SerializeField] private SpellCategoryDefinition[] unlockableSlots;

        public float SpellsPerLevel => spellsPerLevel;
        public SpellCategoryDefinition[] UnlockableSlots => unlockableSlots;        
        public SpellCategoryDefinition[] StartDeck => startDeck;
    }
    [CreateAssetMenu(fileName = "SpellTreeContentDraftDefinition_", menuName = "SuperSpellSaga/Spells/Spell Tree Draft")]
    public class SpellTreeContentDraftDefinition : ScriptableObject
    {
        [SerializeField] private SpellTreeContentDefinition content;
        [SerializeField] private SpellDefinition[] spells;


        /// <summary>
        /// The setter replaces the whole array reference instead of copying the elements.
        /// </summary>
        public SpellDefinition[] Spells { get => spells; set => spells = value; }

        public SpellTreeContentDefinition Content => content;
    }
}
