/*
 * Serializable pair of a spell's icon sprite and the material to render it with.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [Serializable]
    public class SpellVisualsDefinition
    {
        [SerializeField]
        private Sprite icon;

        [SerializeField]
        private Material iconMaterial;

        public Sprite Icon
        {
            get { return icon; }
        }

        public Material IconMaterial
        {
            get { return iconMaterial; }
        }
    }
}
