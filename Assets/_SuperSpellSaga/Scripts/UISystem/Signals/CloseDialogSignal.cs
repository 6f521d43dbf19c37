/*
 * Signal carrying a Type. Dispatch<T> lets callers name a dialog class, limited to ADialog
 * subclasses, instead of passing a Type.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Signals
{
	public class CloseDialogSignal : Signal<Type>
	{
		//PUBLIC

		public void Dispatch<T>() where T : ADialog
		{
			Dispatch(typeof(T));
		}
	}
}
