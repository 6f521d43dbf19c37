using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.api
{
    /// <summary>
    /// Creates the cell renderer of a list element and takes it back when the element goes.
    /// </summary>
    public interface IListCellFactory<T>
    {
        ListCellRenderer<T> CreateRenderer(T data);

        void ReleaseRenderer(ListCellRenderer<T> renderer);

        void SetRendererCreatedCallback(RendererCallback<T> callback);

        void SetRendererReleasedCallback(RendererCallback<T> callback);
    }
}
