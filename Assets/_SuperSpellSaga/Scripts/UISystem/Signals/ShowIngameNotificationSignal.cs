/*
 * Signal type carrying an IngameNotificationContext, with no members of its own.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Signals
{
	public class ShowIngameNotificationSignal : Signal<IngameNotificationContext>
	{
	}
}
