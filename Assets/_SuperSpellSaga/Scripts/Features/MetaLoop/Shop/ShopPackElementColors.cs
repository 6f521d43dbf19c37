/*
 * Holds tinting data for a shop pack widget: two HDR-capable colors plus indexed gradient and text
 * material lists read through bounds-checked lookups.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.Common;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    /// <summary>
    /// Defines several colors for a <see cref="ShopPackElement" />.
    /// </summary>
    [Serializable]
    public class ShopPackElementColors
    {
        [ColorUsage(true)]
        public Color Fill = Color.white;
        [ColorUsage(true)]
        public Color BottomBar = Color.white;
        public Gradient[] Gradients;
        public TMP_MaterialColor[] TextColors;

        /// <summary>
        /// Only the upper bound is checked: with three TextColors, index 2 returns true and index 3
        /// returns false with null; a true result can still carry a null element.
        /// </summary>
        public bool TryGetTextMaterial(int index, out TMP_MaterialColor color)
        {
            color = null;
            if (TextColors != null && TextColors.Length > index)
            {
                color = TextColors[index];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same lookup rule as TryGetTextMaterial: if Gradients is null or shorter than index + 1,
        /// it returns false and gradient stays null.
        /// </summary>
        public bool TryGetGradient(int index, out Gradient gradient)
        {
            gradient = null;
            if (Gradients != null && Gradients.Length > index)
            {
                gradient = Gradients[index];
                return true;
            }

            return false;
        }
    }
}
