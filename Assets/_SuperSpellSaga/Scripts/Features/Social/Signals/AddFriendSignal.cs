/*
 * A signal whose two string values are the tag and friend token.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.Signals
{
	public class AddFriendSignal : Signal<string, string>
	{
		
	}
}
