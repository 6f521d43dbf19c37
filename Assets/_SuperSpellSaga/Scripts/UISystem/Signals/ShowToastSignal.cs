/*
 * Signal type carrying a ToastVO, with no members of its own.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Signals
{
	public class ShowToastSignal : Signal<ToastVO>
	{
	}
}
