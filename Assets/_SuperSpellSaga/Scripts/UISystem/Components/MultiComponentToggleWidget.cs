using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Components
{
    /// <summary>
    /// Switches a set of components on and off together, e.g. the renderers and scripts of a view
    /// while another dialog covers it. Behaviours and renderers are switched through their enabled
    /// flag; other component types have none and are left as they are.
    /// </summary>
    public class MultiComponentToggleWidget : AWidget
    {
        [SerializeField] private Component[] components;

        public void ToggleComponents(bool enable)
        {
            if (components == null)
            {
                return;
            }

            foreach (Component component in components)
            {
                if (component is Behaviour behaviour)
                {
                    behaviour.enabled = enable;
                }
                else if (component is Renderer renderer)
                {
                    renderer.enabled = enable;
                }
            }
        }
    }
}
