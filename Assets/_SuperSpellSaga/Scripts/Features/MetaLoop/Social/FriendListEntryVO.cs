/*
 * Holds one friend-list row's friend and its selection flag.
 */
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
	public class FriendListEntryVO
	{
		public Friend Friend { get; set; }

		public bool IsSelected { get; set; }
	}
}
