/*
 * Moves a uniform scale factor from a hierarchy's descendants onto its root. Each descendant whose
 * local scale is not exactly one has its local scale and local position divided by ScaleValue. The
 * root's local scale is then multiplied by it.
 */
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Helpers
{
    public class Descaler : MonoBehaviour
    {
        public bool IgnoreOneScaled = true;
        public float ScaleValue;

        [ContextMenu("Descale"),ExposeToEditor]
        public void Descale()
        {
            // Includes inactive objects, descendants at every depth and the root itself, which the
            // loop skips. With ScaleValue 2, a child at scale 4 and position (2,0,0) becomes scale
            // 2 at (1,0,0).
            var all = this.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < all.Length; i++)
            {
                var child = all[i];
                if (child != this.transform)
                {
                    if (child.localScale == Vector3.one)
                    {
                        Debug.Log("Ignored: " + child.name, child);
                    }
                    else
                    {
                        child.localScale = child.localScale / this.ScaleValue;
                        var pos = child.localPosition;
                        var magnitude = pos.magnitude / this.ScaleValue;
                        child.localPosition = pos.normalized * magnitude;
                    }
                }
            }

            this.transform.localScale *= this.ScaleValue;
        }
    }
}
