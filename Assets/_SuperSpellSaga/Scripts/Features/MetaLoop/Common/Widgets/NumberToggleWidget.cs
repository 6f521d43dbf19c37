/*
 * Presents a numeric range as options of a wrapped MultiOptionToggleWidget. A
 * NumberRangeDataProvider created in InitializeWidget translates between option indices and
 * numbers. SetRange must be called before the toggle has any options. Each index change is
 * re-raised as OnNumberChanged with the number it maps to. The public Debug fields and
 * editor-exposed methods drive these calls by hand.
 */
using System;
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.DataProviders;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class NumberToggleWidget : AWidget
    {
        [SerializeField]
        private MultiOptionToggleWidget toggle;

        public event Action<int> OnNumberChanged;

        /// <summary>
        /// Resolved on every read from the toggle's current index, so it follows the latest range.
        /// </summary>
        public int SelectedNumber => dataProvider.GetNumber(toggle.SelectedIndex);

        private NumberRangeDataProvider dataProvider;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            dataProvider = new NumberRangeDataProvider();
            toggle.OnOptionChanged += OnToggled;
        }

        public void SelectNumber(int number)
        {
            // The toggle ignores the mapped index if it is out of range or already selected.
            toggle.SelectOption(dataProvider.GetIndex(number));
        }

        public void SetRange(int minimum, int maximum, int stepSize = 1)
        {
            dataProvider.SetRange(minimum, maximum, stepSize);
            // Handing the provider over again resets the toggle's selection to the first number of
            // the range.
            toggle.SetDataProvider(dataProvider);
        }

        private void OnToggled(int index)
        {
            OnNumberChanged.TryInvoke(SelectedNumber);
        }

        public int DebugMin;
        public int DebugMax = 22;
        public int DebugStepSize = 5;
        public int DebugSelection = 5;

        [ExposeToEditor]
        private void Debugme()
        {
            SetRange(DebugMin, DebugMax, DebugStepSize);
        }

        [ExposeToEditor]
        private void LogNumber()
        {
            Debug.Log(SelectedNumber);
        }

        [ExposeToEditor]
        private void SelectIt()
        {
            SelectNumber(DebugSelection);
        }
    }
}
