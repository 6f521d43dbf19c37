/*
 * Holds a boolean that is its default while no anchor object is registered and the opposite while
 * at least one is, so several owners can each hold the flipped state independently.
 */
using System.Collections.Generic;

namespace GameUtilities.Common.impl {
    public class AnchoredBool {
        private readonly HashSet<object> anchors;
        public bool IsTrue { get; private set; }
        public bool DefaultValue { get; private set; }
        public int AnchorCount { get { return anchors.Count; } }

        public static implicit operator bool(AnchoredBool boolean) {
            return boolean.IsTrue;
        }

        public AnchoredBool(bool defaultValue) {
            DefaultValue = defaultValue;
            anchors = new HashSet<object>();
            UpdateValue();
        }

        private void UpdateValue() {
            var hasAnyAnchors = anchors.Count > 0;
            // Example with default false: anchors A and B make it true; removing A keeps it true
            // until B is also removed.
            IsTrue =  hasAnyAnchors ? (!DefaultValue) : DefaultValue;
        }

        public bool AddAnchor(object anchor) {
            if (anchors.Add(anchor)) {
                UpdateValue();
                return true;
            }
            return false;
        }

        public bool RemoveAnchor(object anchor) {
            if (anchors.Remove(anchor)) {
                UpdateValue();
                return true;
            }
            return false;
        }

        public bool SetValue(object anchor, bool isTrue) {
            // Asking for the default withdraws this anchor, asking for the other state registers
            // it; the result tells whether the set changed.
            if (isTrue == DefaultValue) {
                return RemoveAnchor(anchor);
            }
            return AddAnchor(anchor);
        }

        public void Reset() {
            anchors.Clear();
            UpdateValue();
        }
    }
}
