/*
 * Serializable row that links a details category to a localized text value and an optional, more
 * detailed spell-details asset.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [Serializable]
    public class SpellSecondaryEffectDetailsEntry
    {
        [SerializeField]
        private SpellDetailsCategoryDefinition category;

        [SerializeField]
        private LocalizedSpellText value;

        /// <summary>
        /// Abstract details asset. The concrete subclass assigned in the inspector decides what
        /// LocalizeMessage and Icon return.
        /// </summary>
        [SerializeField]
        private ASpellDetailsDefinition detailedInformation;

        public SpellDetailsCategoryDefinition Category
        {
            get { return category; }
        }

        public LocalizedSpellText Value
        {
            get { return value; }
        }

        public ASpellDetailsDefinition DetailedInformation
        {
            get { return detailedInformation; }
        }
    }
}
