/*
 * Shows or hides a disabled-state object on a grid entry: UpdatedState receives the entry's
 * modifier map and activates the object exactly when that map holds a DisableGridEntryModifier.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollModifierVisualizers
{
    public class DisabledEntryModifierVisualizer : AEntryModifierVisualizer
    {
        #region Inspector Variables

        [SerializeField]
        private GameObject disabledState;

        #endregion

        #region On Set

        protected override void UpdatedState(EntryModifierMap modifierMap)
        {
            disabledState.SetActive(modifierMap.HasModifier<DisableGridEntryModifier>());
        }

        #endregion
    }
}
