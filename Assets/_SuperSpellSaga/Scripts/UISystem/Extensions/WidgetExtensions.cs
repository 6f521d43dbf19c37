/*
 * Extension methods let callers show, hide or fetch the visualizer of an AWidget; each call goes
 * through GetWidgetVisualier, which looks up the WidgetVisualizer component.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Extensions
{
    public static class WidgetExtensions
    {
        public static T GetWidgetVisualier<T>(this AWidget widget) where T : WidgetVisualizer
        {
            // The as cast gives null, not an exception, when the visualizer is not of type T.
            return widget.GetWidgetVisualier() as T;
        }
        public static WidgetVisualizer GetWidgetVisualier(this AWidget widget)
        {
            // RequireComponent is called on every access.
            return widget.RequireComponent<WidgetVisualizer>();
        }

        public static void Show(this AWidget widget, bool instant = false)
        {
            widget.GetWidgetVisualier().Show(instant);
        }
        
        public static void Hide(this AWidget widget, bool instant = false)
        {
            widget.GetWidgetVisualier().Hide(instant);
        }
    }
}
