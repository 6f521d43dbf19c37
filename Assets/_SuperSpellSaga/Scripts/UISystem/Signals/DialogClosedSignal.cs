/*
 * Signal type carrying a Type payload, with no members of its own.
 */
using System;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Signals
{
	public class DialogClosedSignal : Signal<Type>
	{
	}
}
