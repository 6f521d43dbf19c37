/*
 * Reference-counts the users of a widget. Each distinct anchor that calls GetAccess is recorded
 * once, and the release delegate runs only when the last recorded anchor releases. For example, A
 * and B take access, A releases and nothing happens, then B releases and the delegate runs.
 * Releasing an anchor that was never recorded does nothing.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers
{
    public class ReferenceAccessor<T> where T : class
    {
        private readonly Func<T> widgetGetter;
        private readonly Action releaseDelegate;
        private readonly List<object> anchors;

        public bool IsReferenced => anchors.Count > 0;

        public ReferenceAccessor(Func<T> widgetGetter, Action releaseDelegate)
        {
            this.widgetGetter = widgetGetter;
            this.releaseDelegate = releaseDelegate;

            anchors = new List<object>();
        }
        public T GetAccess(object anchor)
        {
            if (!anchors.Contains(anchor))
            {
                anchors.Add(anchor);
            }
            return widgetGetter();
        }

        public void ReleaseAccess(object anchor)
        {
            if (anchors.Remove(anchor) && anchors.Count == 0)
            {
                releaseDelegate();
            }
        }
    }
}
