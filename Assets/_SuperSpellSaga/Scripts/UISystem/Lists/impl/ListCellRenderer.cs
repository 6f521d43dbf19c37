/*
 * Typed cell renderer: SetCellData stores the data, then calls OnDataApplied and then
 * OnDataUpdated.
 */
namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl
{
	public class ListCellRenderer<T> : ListCellRendererComponent
	{
		//PUBLIC

		public T CellData { get; private set; }

		public virtual void SetCellData(T data)
		{
			CellData = data;
			OnDataApplied();
			OnDataUpdated();
		}
	}
}
