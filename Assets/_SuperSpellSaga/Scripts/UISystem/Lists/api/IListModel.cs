namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.api
{
    /// <summary>
    /// The elements a list shows, by index; every change is announced through ModelModifiedEvent.
    /// </summary>
    public interface IListModel<T>
    {
        event ModelModifiedDelegate ModelModifiedEvent;

        int ElementCount { get; }

        T GetElement(int index);
    }
}
