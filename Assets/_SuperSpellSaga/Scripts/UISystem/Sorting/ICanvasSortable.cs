namespace Assets._SuperSpellSaga.Scripts.UISystem.Sorting
{
    /// <summary>
    /// Something below a canvas sorter that takes the sorting layer and order the sorter gives it.
    /// </summary>
    public interface ICanvasSortable
    {
        void UpdateSorting(int sortingLayerId, int sortingOrder);
    }
}
