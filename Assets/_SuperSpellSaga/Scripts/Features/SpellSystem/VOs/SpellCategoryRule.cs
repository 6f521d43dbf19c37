using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs
{
    /// <summary>
    /// A deck rule of the spell tree: how many deck slots the category has.
    /// </summary>
    [Serializable]
    public class SpellCategoryRule
    {
        public SpellCategoryDefinition category;

        [SerializeField]
        private int count;

        public int Count
        {
            get { return count; }
        }
    }
}
