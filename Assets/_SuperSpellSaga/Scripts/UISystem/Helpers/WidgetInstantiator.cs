/*
 * Creates widget instances from a prefab. It reuses a pooled instance when PrefabPool holds a pool
 * for that prefab and instantiates a new one otherwise. It then parents the widget and calls its
 * Initialize, so every returned widget is ready for use.
 */
using UnityEngine;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets.Prefabed.Runtime;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Helpers
{
    public static class WidgetInstantiator
    {
        public static T Instantiate<T>(T widgetPrefab) where T : AWidget
        {
            // A null parent places the widget at the scene root and keeps its world position.
            return Instantiate(widgetPrefab, null, true);
        }

        public static T Instantiate<T>(T widgetPrefab, Transform parent, bool worldPositionStays) where T : AWidget
        {
            T widget;
            if (PrefabPool.HasPool(widgetPrefab))
            {
                widget = PrefabPool.Get(widgetPrefab);
            }
            else
            {
                widget = PrefabInstantiator.Instantiate(widgetPrefab);
            }
            widget.transform.SetParent(parent, worldPositionStays);
            widget.Initialize();
            return widget;
        }
    }
}
