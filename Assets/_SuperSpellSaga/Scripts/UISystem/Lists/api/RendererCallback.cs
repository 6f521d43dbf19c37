using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.api
{
    /// <summary>
    /// Called with a cell renderer a factory created or released.
    /// </summary>
    public delegate void RendererCallback<T>(ListCellRenderer<T> renderer);
}
