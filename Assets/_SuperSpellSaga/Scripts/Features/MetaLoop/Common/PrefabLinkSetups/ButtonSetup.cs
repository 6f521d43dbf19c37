/*
 * Non-generic twin of ButtonSetup<T> for a plain BaseButton: it registers this component's
 * Inspector-configured click event on the button found at the prefab root.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.PrefabLinkSetups
{
    public class ButtonSetup : APrefabInstanceSetup<BaseButton>
    {
        [SerializeField]
        private Button.ButtonClickedEvent onClick;
        
        protected override void OnPrefabInstantiated(BaseButton component)
        {
            // The event's Invoke method is registered, not its current listeners, so every
            // listener present when the button calls it runs.
            component.AddListener(onClick.Invoke);
        }
    }
}
