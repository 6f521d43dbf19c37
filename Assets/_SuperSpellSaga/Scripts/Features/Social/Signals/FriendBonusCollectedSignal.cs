/*
 * A signal whose single payload is a Reward.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.Signals
{
	public class FriendBonusCollectedSignal : Signal<Reward>
	{
		
	}
}
