/*
 * Wires clicks through ButtonSetup<LabelButton>, then sets the button's label from the
 * localization key entered in the Inspector.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.PrefabLinkSetups
{
    public class LabelButtonSetup : ButtonSetup<LabelButton>
    {
        [SerializeField]
        private string locaKey;
        
        protected override void OnPrefabInstantiated(LabelButton component)
        {
            base.OnPrefabInstantiated(component);
            
            // The key is wrapped in a LocalizedText here, whereas LabeledIconButtonSetup hands its
            // key to SetLabel as a plain string.
            component.SetLabel(new LocalizedText(locaKey));
        }
    }
}
