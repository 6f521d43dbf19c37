using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollModifierVisualizers
{
    public abstract class AEntryModifierVisualizer : ARendererComponent<IGridEntry>
    {
        private IGridEntry entry;
        protected abstract void UpdatedState(EntryModifierMap modifierMap);

        protected virtual void Awake()
        {
            // Always start hidden, it should be visualized when data is passed
            gameObject.SetActive(false);
        }

        public override void SetData(IGridEntry data)
        {
            // Always start visible, there's nothing to show by being invisible so this saves some confusement
            gameObject.SetActive(true);
            // Unsubscribe from the previous entry before replacing it, or that entry's modifier
            // changes would keep redrawing this marker.
            Detach();
            entry = data;
            entry.Attachment.ModifierMap.ModifierUpdatedSignal.AddListener(OnModifierUpdated);
            // Draw the current modifiers now, since the listener only reacts to later changes.
            UpdatedState(entry.Attachment.ModifierMap);
        }

        protected virtual void OnDestroy()
        {
            Detach();
        }

        private void Detach()
        {
            // Entry stays null until SetData is first called.
            if (entry != null)
                entry.Attachment.ModifierMap.ModifierUpdatedSignal.RemoveListener(OnModifierUpdated);
        }

        private void OnModifierUpdated()
        {
            UpdatedState(entry.Attachment.ModifierMap);
        }
    }
}
