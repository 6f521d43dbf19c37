using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Features.Presentation.UIComponents.Items;

namespace _SuperSpellSaga.Scripts.Features.Presentation
{
    /// <summary>
    /// Knows every live <see cref="UIToggleComponent" /> and shows or hides those that carry all
    /// bits of a tag.
    /// </summary>
    public class UIToggler
    {
        public static UIToggler Instance { get; } = new UIToggler();

        private readonly List<UIToggleComponent> components = new List<UIToggleComponent>();

        public void Register(UIToggleComponent component)
        {
            if (!components.Contains(component))
            {
                components.Add(component);
            }
        }

        public void Unregister(UIToggleComponent component)
        {
            components.Remove(component);
        }

        /// <summary>
        /// Sets the game objects of the matching components active or inactive.
        /// </summary>
        public void ToggleUi(UITag uiTag, bool visible)
        {
            foreach (UIToggleComponent component in components)
            {
                if (component.HasUITag(uiTag))
                {
                    component.gameObject.SetActive(visible);
                }
            }
        }
    }
}
