/*
 * String keys naming each kind of share. The CreateRequest methods assign them to
 * ShareRequest.RequestKey.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking
{
	public class ShareKeys
	{
		public const string AddFriend = "add_friend";
		
		public const string ShareReplay = "share_replay";
		
		public const string ShareSpellDeck = "share_deck";
		
		public const string JoinClan = "join_clan";

		public const string SharePlayerProfile = "show_profile";
	}
}
