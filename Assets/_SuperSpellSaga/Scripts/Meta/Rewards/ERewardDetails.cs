using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MultiplayerRoomFlow.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards
{
	/// <summary>
	/// Additional details for rewards.
	/// </summary>
    public enum ERewardDetails
    {
		/// <summary>
		/// Gives match type of match reward.
		/// </summary>
		/// <see cref="EMatchType"/>
		MatchType,

		/// <summary>
		/// Gives MapSlotId for map rewards.
		/// </summary>
		MapSlotId
    }
}
