/*
 * Signal carrying a dialog Type and an IDialogContext. Dispatch<T> fills in the Type from an
 * ADialog subclass, so callers pass only the context.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityUtilities.Communication.Signals.impl;
using Type = System.Type;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Signals
{
	public class UpdateDialogContextSignal : Signal<Type, IDialogContext>
	{
		//PUBLIC

		public void Dispatch<T>(IDialogContext context) where T : ADialog
		{
			Dispatch(typeof(T), context);
		}
	}
}
