/*
 * Wires clicks through ButtonSetup<LabeledIconButton>, then sets the Inspector sprite as the icon
 * and the localization key as the label.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.PrefabLinkSetups
{
    public class LabeledIconButtonSetup : ButtonSetup<LabeledIconButton>
    {
        [SerializeField]
        private Sprite icon;
        
        [SerializeField]
        private string locaKey;
        
        protected override void OnPrefabInstantiated(LabeledIconButton component)
        {
            base.OnPrefabInstantiated(component);
            
            component.SetIcon(icon);
            // Unlike LabelButtonSetup, the raw key string goes to SetLabel without being wrapped
            // in a LocalizedText.
            component.SetLabel(locaKey);
        }
    }
}
