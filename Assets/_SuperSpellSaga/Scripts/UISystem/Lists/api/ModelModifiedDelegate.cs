using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.api
{
    /// <summary>
    /// Told about each change of a list model.
    /// </summary>
    public delegate void ModelModifiedDelegate(ListModelEvent evt);
}
