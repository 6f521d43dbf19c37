/*
 * Holds one layout entry: its rectangle, its data item and its renderer.
 */
namespace Assets.GameToolBox.UnityUtilities.UI.Layout.Entities
{
    using Renderers;
    using UnityEngine;

    public class Cell
    {
        public Rect Rect;

        public object Data;

        public DynamicCellRenderer Renderer;
    }
}
