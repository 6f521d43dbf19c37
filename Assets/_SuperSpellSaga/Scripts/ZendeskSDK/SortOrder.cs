/*
 * Sort direction choice: Ascending is 0 and Descending is 1.
 */
namespace ZendeskSDK
{
	public enum SortOrder
	{
		Ascending,
		Descending
	}
}
