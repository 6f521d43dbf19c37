/*
 * Wires clicks through ButtonSetup<IconButton>, then gives the instantiated button the configured
 * sprite, size factor and aspect setting.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.PrefabLinkSetups
{
    public class IconButtonSetup : ButtonSetup<IconButton>
    {
        [SerializeField]
        private Sprite icon;

        /// <summary>
        /// Passed straight to SetIcon, limited to 0.5–2 in the Inspector, with 1 as the default.
        /// </summary>
        [Range(0.5f, 2f)]
        [SerializeField]
        private float iconSize = 1f;

        [SerializeField]
        private bool preserveAspect;

        protected override void OnPrefabInstantiated(IconButton component)
        {
            base.OnPrefabInstantiated(component);
            
            // Runs after the base call, so click wiring happens before the icon is applied.
            component.SetIcon(icon, iconSize, preserveAspect);
        }
    }
}
