/*
 * Serializable pair that links a spell category to a color, both set in the inspector and exposed
 * read-only.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [Serializable]
    public class SpellRingColorEntry
    {
        [SerializeField]
        private SpellCategoryDefinition category;

        [SerializeField]
        private Color color;

        public SpellCategoryDefinition Category
        {
            get { return category; }
        }

        public Color Color
        {
            get { return color; }
        }
    }
}
