using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Signals
{
	public class OpenDialogSignal : Signal<OpenDialogVO>
	{
		//PUBLIC

		public void Dispatch<T>() where T : ADialog
		{
			Dispatch(new OpenDialogVO(typeof(T)));
		}

		/// <summary>
		/// The context rides on the VO, and the overload without a context leaves it unset.
		/// </summary>
		public void Dispatch<T>(IDialogContext context) where T : ADialog
		{
			Dispatch(new OpenDialogVO(typeof(T)) {Context = context});
		}

		/// <summary>
		/// Opens the dialog that DialogRegisterer finds for the context's type; a context without a
		/// dialog is only logged.
		/// </summary>
		public void Dispatch(IDialogContext context)
		{
			var dialogType = DialogRegisterer.GetDialogType(context);
			if (dialogType == null)
			{
				UnityEngine.Debug.LogWarning(string.Format("[OpenDialogSignal] No dialog for context '{0}'", context));
				return;
			}
			Dispatch(new OpenDialogVO(dialogType) {Context = context});
		}
	}
}
