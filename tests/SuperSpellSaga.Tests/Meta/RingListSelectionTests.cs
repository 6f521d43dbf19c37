/*
 * Drives a ring selection widget of four numbers and records what its two rows of preview slots
 * show and which selections it reports. A small subclass supplies the rows. Each row hands out two
 * slots whose Preview call writes into the row's Shown array, so the test reads the previews
 * straight from the arrays.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Meta
{
    /// <summary>
    /// The ring picker used for clan banner parts: its previews wrap around the ends.
    /// </summary>
    public class RingListSelectionTests
    {
        [Fact]
        public void PreviewsShowTheNeighboursAroundTheRing()
        {
            var widget = new GameObject("Ring").AddComponent<NumberRing>();
            widget.Initialize();
            var selected = new List<int>();
            widget.OnSelectionChanged += selected.Add;

            widget.SetEntries(new[] { 10, 20, 30, 40 });
            // With 10 selected, the positive side shows the next two, 20 and 30, and the negative
            // side walks backward from the end, 40 then 30.
            Assert.Equal(new[] { 20, 30 }, widget.Positive.Shown);
            Assert.Equal(new[] { 40, 30 }, widget.Negative.Shown);

            widget.SelectEntry(value => value == 40);
            // Selecting 40, the last entry, wraps: next come 10 and 20, and the previous ones are
            // 30 and 20.
            Assert.Equal(new[] { 10, 20 }, widget.Positive.Shown);
            Assert.Equal(new[] { 30, 20 }, widget.Negative.Shown);

            // 99 matches no entry and 40 is already selected, so neither adds to the log, which
            // holds 10 from SetEntries and 40 from the first selection.
            widget.SelectEntry(99);
            widget.SelectEntry(value => value == 40);
            Assert.Equal(new[] { 10, 40 }, selected);
        }

        private class NumberRing : RingListSelectionWidget<int>
        {
            public readonly Previews Positive = new Previews();
            public readonly Previews Negative = new Previews();

            protected override IEnumerable<IPreviewContainer<int>> GetNegativePreviews()
            {
                return Negative.Containers();
            }

            protected override IEnumerable<IPreviewContainer<int>> GetPositivePreviews()
            {
                return Positive.Containers();
            }
        }

        private class Previews
        {
            public readonly int[] Shown = new int[2];

            /// <summary>
            /// Each call yields fresh slots bound to indexes 0 and 1, so the first preview given
            /// lands in Shown[0].
            /// </summary>
            public IEnumerable<IPreviewContainer<int>> Containers()
            {
                yield return new Slot(this, 0);
                yield return new Slot(this, 1);
            }

            private class Slot : IPreviewContainer<int>
            {
                private readonly Previews owner;
                private readonly int index;

                public Slot(Previews owner, int index)
                {
                    this.owner = owner;
                    this.index = index;
                }

                public void Preview(int data)
                {
                    owner.Shown[index] = data;
                }
            }
        }
    }
}
