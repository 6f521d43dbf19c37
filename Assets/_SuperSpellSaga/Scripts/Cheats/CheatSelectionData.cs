/*
 * Pairs a label with the action that CheatSelectionCell invokes on click.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Cheats {
    public class CheatSelectionData {
        public string Label;
        public Action Delegate;

        public CheatSelectionData(string label, Action @delegate) {
            Label = label;
            Delegate = @delegate;
        }
    }
}
