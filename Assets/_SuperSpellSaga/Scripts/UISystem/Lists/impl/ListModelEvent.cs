/*
 * Immutable notice of a list model change, carrying the event kind and the index of the affected
 * element.
 */
namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl
{
    public class ListModelEvent
    {
        public readonly EListModelEvents EvenType;
        public readonly int ElementIndex;

        public ListModelEvent (EListModelEvents evenType, int elementIndex)
        {
            this.EvenType = evenType;
            this.ElementIndex = elementIndex;
        }
    }
}
