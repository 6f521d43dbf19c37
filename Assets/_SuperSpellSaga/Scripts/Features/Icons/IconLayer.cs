/*
 * Component on an icon layer prefab. It exposes a preview sprite and a pivot for child layers, and
 * it recolors its gradient part when one is assigned.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.Components;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Icons
{
    public class IconLayer : MonoBehaviour
    {
        [SerializeField] private Transform childPivot;
        [SerializeField] private RectangularUIGradient coloredPart;
        [SerializeField] private Sprite preview;
        public Sprite Preview => preview;

        public Transform ChildPivot => childPivot;

        public void SetGradient(Color startColor, Color endColor) {
            // Unity's null check lets layers without a colored part ignore SetGradient instead of
            // throwing.
            if (coloredPart) {
                coloredPart.SetColors(startColor, endColor);
            }
        }
    }
}
