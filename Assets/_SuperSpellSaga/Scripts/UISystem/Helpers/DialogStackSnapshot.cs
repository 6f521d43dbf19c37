/*
 * Records the open dialogs of a DialogController as (type, serialized state) pairs and can later
 * rebuild that stack. TakeSnapshot reads the open dialogs, either from a given list or from a
 * pooled list filled by the controller, and asks each dialog for its state. Recover closes every
 * dialog, reopens each recorded type in the stored order and hands each its saved state. Reset
 * clears the record, so Recover does nothing until the next TakeSnapshot.
 */
using System;
using System.Collections.Generic;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Helpers
{
    public class DialogStackSnapshot
    {
        public bool HasSnapshot { get; private set; }

        private readonly List<DialogEntry> stack;

        public DialogStackSnapshot()
        {
            this.stack = new List<DialogEntry>();
        }

        public void TakeSnapshot (List<ADialog> dialogs)
        {
            this.stack.Clear();
            // Raises capacity to the dialog count up front so the adds below do not reallocate;
            // capacity never shrinks.
            this.stack.Capacity = Mathf.Max(dialogs.Count, this.stack.Capacity);
            foreach (var dialog in dialogs)
            {
                var entry = new DialogEntry(dialog.GetType(), dialog.SerializeState());
                this.stack.Add(entry);
            }
            this.HasSnapshot = true;
        }

        public void TakeSnapshot (DialogController controller)
        {
            var openDialogs = ListPool<ADialog>.Get();
            controller.GetOpenDialogs(openDialogs);
            this.TakeSnapshot(openDialogs);
            // The pooled list is returned only after the snapshot has copied the types and states
            // out of it.
            ListPool<ADialog>.Pool(openDialogs);
        }

        public void Recover (DialogController controller)
        {
            if (this.HasSnapshot == true)
            {
                // Closing everything first keeps the rebuilt stack the same as the recorded one
                // instead of stacking on top of dialogs that are already open.
                controller.CloseAllDialogs();
                foreach (var entry in this.stack)
                {
                    controller.OpenDialog(new OpenDialogVO(entry.DialogType));
                    // The dialog is looked up after opening so its state can be restored; a dialog
                    // that is not found or a null saved state skips restoring.
                    var dialog = controller.GetDialog(entry.DialogType, false);
                    if (dialog != null && entry.SerializedState != null)
                    {
                        dialog.RecoverState(entry.SerializedState);
                    }
                }
            }
        }

        public void Reset ()
        {
            this.HasSnapshot = false;
            this.stack.Clear();
        }

        private struct DialogEntry
        {
            public readonly Type DialogType;
            public readonly object SerializedState;

            public DialogEntry (Type dialogType, object serializedState) : this()
            {
                this.DialogType = dialogType;
                this.SerializedState = serializedState;
            }
        }
    }
}
