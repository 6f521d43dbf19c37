/*
 * Signal type carrying a single int payload, with no members of its own.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Signals
{
	public class CancelIngameNotificationSignal : Signal<int>
	{
	}
}
