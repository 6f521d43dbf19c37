/*
 * Signal type carrying an ENotificationType and a bool, with no members of its own.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Signals
{
	public class HideIngameNotificationsSignal : Signal<ENotificationType, bool>
	{
	}
}
