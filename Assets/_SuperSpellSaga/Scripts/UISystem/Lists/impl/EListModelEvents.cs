namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl
{
    /// <summary>
    /// What happened to an element of a list model.
    /// </summary>
    public enum EListModelEvents
    {
        ElementAdded,
        ElementRemoved,
        ElementModified
    }
}
