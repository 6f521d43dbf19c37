/*
 * Hooks this setup's Inspector-configured click event onto a button of type T found at the root of
 * an instantiated prefab, so subclasses only need to add extra state.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.PrefabLinkSetups
{
    public class ButtonSetup<T> : APrefabInstanceSetup<T>
        where T : BaseButton
    {
        [SerializeField]
        private Button.ButtonClickedEvent onClick;
        
        protected override void OnPrefabInstantiated(T component)
        {
            // Registering onClick.Invoke rather than a copy of its listeners means that every
            // listener on the event at invocation time runs.
            component.AddListener(onClick.Invoke);
        }
    }
}
