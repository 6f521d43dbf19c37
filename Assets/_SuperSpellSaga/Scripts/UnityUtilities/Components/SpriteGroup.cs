/*
 * Applies one enabled flag and one color to every SpriteRenderer under this object, including
 * inactive ones, so they can be animated together. Awake collects the renderers and applies the
 * values once. After each animation step the values are pushed again only when the flag or color
 * differs from the last applied values, or every time when forceUpdate is set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityUtilities.Components
{
    public class SpriteGroup : MonoBehaviour
    {
        [SerializeField] private bool forceUpdate;
        [SerializeField] private bool rendererEnabled = true;
        [SerializeField] private Color color;

        private List<SpriteRenderer> renderers;

        private Color currentColor;
        private bool currendEnabled;

        // ------------------------------------------------------------------
        public void CollectRenderers()
        {
            if (renderers == null)
            {
                renderers = new List<SpriteRenderer>();
            }

            GetComponentsInChildren(true, renderers);
        }

        public void UpdateRenderers()
        {
            // CollectRenderers must run first, as Awake does, because the list is created there.
            foreach (var current in renderers)
            {
                current.enabled = rendererEnabled;
                current.color = color;
            }

            currendEnabled = rendererEnabled;
            currentColor = color;
        }

        // ------------------------------------------------------------------
        public void OnDidApplyAnimationProperties()
        {
            if (forceUpdate || rendererEnabled != currendEnabled || color != currentColor)
            {
                UpdateRenderers();
            }
        }

        private void Awake()
        {
            currendEnabled = rendererEnabled;
            currentColor = color;

            CollectRenderers();
            UpdateRenderers();
        }
    }
}
