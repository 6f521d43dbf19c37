using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Common
{
    /// <summary>
    /// A text material with the vertex color to use with it, set in the inspector and applied
    /// together to a text component.
    /// </summary>
    [Serializable]
    public class TMP_MaterialColor
    {
        public Material TextMaterial;
        public Color TextColor = Color.white;
    }
}
