/*
 * Wires clicks through ButtonSetup<ExpandButton>, then puts the instantiated expand button into
 * the expanded or collapsed state chosen in the Inspector.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.PrefabLinkSetups
{
    public class ExpandButtonSetup : ButtonSetup<ExpandButton>
    {
        [SerializeField]
        private bool expanded;
        
        protected override void OnPrefabInstantiated(ExpandButton component)
        {
            // This base call must stay, or the click event is never registered on the button.
            base.OnPrefabInstantiated(component);
            
            component.SetState(expanded, false);
        }
    }
}
