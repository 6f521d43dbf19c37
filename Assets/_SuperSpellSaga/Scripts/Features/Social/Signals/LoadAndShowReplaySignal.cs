/*
 * Carries a ReplayLink; ShowReplayQueryHandler dispatches it at runtime.
 */
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.Signals
{
	public class LoadAndShowReplaySignal : Signal<ReplayLink>
	{
	}
}
