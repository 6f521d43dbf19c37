/*
 * A friend entry that reads its tag and name through an owned PlayerScore. It also keeps the
 * friend-bonus values in observables so they can be watched. The constructor fills every
 * observable, so none of them start null.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.Entities
{
	public class Friend
	{
		/// <summary>
		/// Created once and never reassigned here, so Tag and Name change only when this
		/// PlayerScore's own fields change.
		/// </summary>
		public readonly PlayerScore Score;

		public string UserVersion { get; set; }

		public string Tag => Score.Tag;

		public string Name => Score.Name.Value;

		public string FacebookId { get; set; }

		public Observable<int> FriendBonusTimeLeft { get; set; }
		
		public Observable<int> FriendBonusScore { get; set; }

		public Observable<bool> FriendBonusCollected { get; set; }

		/// <summary>
		/// Looks up the game state on every read rather than caching the answer.
		/// </summary>
		public bool IsLocalPlayer => Tag.Equals(GlobalContext.GetModel<IGameState>().User.PlayerTag);

		public Friend()
		{
			Score = new PlayerScore();
			UserVersion = string.Empty;
			FriendBonusScore = new Observable<int>();
			FriendBonusTimeLeft = new Observable<int>();
			FriendBonusCollected = new Observable<bool>();
		}
	}
}
