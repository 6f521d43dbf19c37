/*
 * Scales its object evenly by the ScaleFactor of the serialized entry whose width/height ratio is
 * closest to the current screen's. The scaling runs once in Awake and can be run again from the
 * inspector context menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Components
{
    public class AspectRatioScaler : MonoBehaviour {
        [SerializeField] private List<Entry> entries;

        [System.Serializable]
        private class Entry {
            public float Width;
            public float Height;
            public float ScaleFactor;

            public float AspectRatio {
                // A Height of 0 gives infinity or NaN. Either way, the distance test in Resize
                // fails, so such an entry is never picked.
                get { return Width / Height; }
            }
        }
        
        private void Awake() {
            Resize();
        }

        [ContextMenu("Resize")]
        public void Resize() {
            var screenAspectRatio = (float) Screen.width / Screen.height;

            // The search starts with a scale of 1 and a maximum distance of 1. An entry wins only
            // if its ratio is within 1 of the screen's, and an empty or all-distant list leaves
            // the scale at 1. Example: on a 1920x1080 screen (1.778), a 16:9 entry (delta 0) beats
            // a 4:3 entry (delta 0.444). With the strict less-than, the earlier entry wins a tie.
            var bestFactor = 1f;
            var deltaRatio = 1f;

            foreach (var entry in entries) {
                var delta = Mathf.Abs(entry.AspectRatio - screenAspectRatio);
                if (delta < deltaRatio) {
                    bestFactor = entry.ScaleFactor;
                    deltaRatio = delta;
                }
            }

            transform.localScale = new Vector3(bestFactor, bestFactor, bestFactor);
        }
    }
}
