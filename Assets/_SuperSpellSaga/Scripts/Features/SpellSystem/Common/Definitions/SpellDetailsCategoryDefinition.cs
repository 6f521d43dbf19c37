/*
 * Defines categories and entries for spell detail listings, ordered by priority. A category asset
 * carries a name, icon, description, priority and value type. SpellDetailsEntry pairs a category
 * with a string value and sorts by comparing the categories.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [CreateAssetMenu(fileName="SpellDetailsCategory_New", menuName = "SuperSpellSaga/Spells/Spell Details Category")]
    public class SpellDetailsCategoryDefinition : ScriptableObject, IComparable<SpellDetailsCategoryDefinition>
    {
        public enum ECategoryValueTypes
        {
            CategoryOnly,
            Text,
            Numeric,
            LeveledPower
        }
        
        #region Editor

        [SerializeField] private string categoryName;
        [SerializeField] private Sprite categoryIcon;
        [SerializeField] private string categoryDescription;
        [SerializeField] private int categoryPriority;
        [SerializeField] private ECategoryValueTypes valueType;

        public string CategoryName => categoryName;

        public Sprite CategoryIcon => categoryIcon;

        public string CategoryDescription => categoryDescription;

        public int CategoryPriority => categoryPriority;

        public ECategoryValueTypes ValueType => valueType;

        #endregion
        
        #region IComparable
        
        public int CompareTo(SpellDetailsCategoryDefinition other)
        {
            // The comparison is negated so higher priority sorts first. Priorities 5 and 2 give
            // 5.CompareTo(2) = 1, negated to -1, which places 5 before 2. Equal priorities give 0.
            return -1 * categoryPriority.CompareTo(other.categoryPriority);
        }

        #endregion
    }

    [Serializable]
    public class SpellDetailsEntry : IComparable<SpellDetailsEntry>
    {
        #region Public Methods

        /// <summary>
        /// Factory that sets the private serialized fields directly, since they have no setters.
        /// </summary>
        public static SpellDetailsEntry Create(SpellDetailsCategoryDefinition category, string value)
        {
            return new SpellDetailsEntry() { category = category, value = value };
        }
        
        #endregion

        #region Editor

        [SerializeField] private SpellDetailsCategoryDefinition category;
        [SerializeField] private string value;

        public SpellDetailsCategoryDefinition Category => category;

        public string Value => value;

        #endregion
        
        #region IComparable

        public int CompareTo(SpellDetailsEntry other)
        {
            // Entries are ordered only by their category's priority, highest first; the value
            // string plays no part.
            return category.CompareTo(other.Category);
        }
        
        #endregion
    }
}
