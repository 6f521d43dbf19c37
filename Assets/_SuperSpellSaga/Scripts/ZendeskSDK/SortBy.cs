/*
 * Four sort keys: position, title, creation time and update time.
 */
namespace ZendeskSDK
{
	public enum SortBy
	{
		Position,
		Title,
		CreatedAt,
		UpdatedAt
	}
}
