/*
 * Lets layout code ask what size a cell should be for a given data object.
 */
using UnityEngine;

namespace Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers
{
    public interface ICellSizeProvider
    {
        Vector2 GetCellSize(object data);
    }
}
