using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    /// <summary>
    /// Picker that steps through its entries as a ring: next after the last entry is the first.
    /// The positive previews show the entries following the selected one, the negative previews
    /// the ones before it, nearest first.
    /// </summary>
    public abstract class RingListSelectionWidget<T> : AWidget
    {
        [SerializeField]
        private Button previousButton;
        [SerializeField]
        private Button nextButton;

        private readonly List<T> entries = new List<T>();

        public event Action<T> OnSelectionChanged;

        /// <summary>
        /// -1 while there are no entries.
        /// </summary>
        private int selectedIndex = -1;

        protected abstract IEnumerable<IPreviewContainer<T>> GetNegativePreviews();

        protected abstract IEnumerable<IPreviewContainer<T>> GetPositivePreviews();

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            if (previousButton != null)
            {
                previousButton.onClick.AddListener(SelectPrevious);
            }
            if (nextButton != null)
            {
                nextButton.onClick.AddListener(SelectNext);
            }
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            if (previousButton != null)
            {
                previousButton.onClick.RemoveListener(SelectPrevious);
            }
            if (nextButton != null)
            {
                nextButton.onClick.RemoveListener(SelectNext);
            }
        }

        /// <summary>
        /// Replaces the entries and selects the first one.
        /// </summary>
        public void SetEntries(IEnumerable<T> newEntries)
        {
            entries.Clear();
            entries.AddRange(newEntries);
            selectedIndex = -1;
            SelectEntry(0);
        }

        /// <summary>
        /// Indexes outside the entries are ignored; selecting the selected entry again raises no
        /// event.
        /// </summary>
        public void SelectEntry(int index)
        {
            if (index < 0 || index >= entries.Count || index == selectedIndex)
            {
                return;
            }

            selectedIndex = index;
            UpdatePreviews();
            OnSelectionChanged.TryInvoke(entries[index]);
        }

        /// <summary>
        /// Selects the first entry that matches; nothing happens when none does.
        /// </summary>
        public void SelectEntry(Predicate<T> match)
        {
            SelectEntry(entries.FindIndex(match));
        }

        private void SelectNext()
        {
            if (entries.Count > 0)
            {
                SelectEntry(GetRingIndex(selectedIndex + 1));
            }
        }

        private void SelectPrevious()
        {
            if (entries.Count > 0)
            {
                SelectEntry(GetRingIndex(selectedIndex - 1));
            }
        }

        private void UpdatePreviews()
        {
            int offset = 1;
            foreach (IPreviewContainer<T> preview in GetPositivePreviews())
            {
                preview.Preview(entries[GetRingIndex(selectedIndex + offset)]);
                offset++;
            }

            offset = 1;
            foreach (IPreviewContainer<T> preview in GetNegativePreviews())
            {
                preview.Preview(entries[GetRingIndex(selectedIndex - offset)]);
                offset++;
            }
        }

        private int GetRingIndex(int index)
        {
            int count = entries.Count;
            return ((index % count) + count) % count;
        }
    }
}
