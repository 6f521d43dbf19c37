/*
 * Gives editor and context menu commands for the scene's DialogController. They take a snapshot of
 * its dialog stack and reapply it, open three dialogs in a row, bring one dialog to the front, and
 * close the dialogs in front of the main dialog. Each command looks up the controller with
 * FindObjectOfType at the time it is called.
 */
using Assets._SuperSpellSaga.Scripts.Cheats;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SetPlayerName;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View
{
	public class DialogControllerDebugger : MonoBehaviour
	{
		/// <summary>
		/// Static, so all instances of this component share one snapshot; Recover applies whatever
		/// TakeSnapshot stored last.
		/// </summary>
		private static readonly DialogStackSnapshot snapshot = new DialogStackSnapshot();

		[ContextMenu("Take snapshot")]
		[ExposeToEditor("Take snapshot")]
		public void TakeSnapshot()
		{
			DialogController controller = Object.FindObjectOfType<DialogController>();
			snapshot.TakeSnapshot(controller);
		}

		[ContextMenu("Apply snapshot")]
		[ExposeToEditor("Apply snapshot")]
		public void Recover()
		{
			DialogController controller = Object.FindObjectOfType<DialogController>();
			snapshot.Recover(controller);
		}

		[ExposeToEditor("Open dialogs")]
		private void OpenDialogs()
		{
			// The dialogs are opened in this order, so SetPlayerNameDialog is opened last.
			DialogController dialogController = Object.FindObjectOfType<DialogController>();
			dialogController.OpenDialog<AddFriendDialog>();
			dialogController.OpenDialog<CheatDialog>();
			dialogController.OpenDialog<SetPlayerNameDialog>();
		}

		[ExposeToEditor("Bring dialog to front")]
		private void DebugDialogToFront()
		{
			Object.FindObjectOfType<DialogController>().BringDialogToFront(typeof(AddFriendDialog));
		}

		[ExposeToEditor("Reset")]
		private void ResetDialogs()
		{
			Object.FindObjectOfType<DialogController>().CloseDialogsInFront(typeof(MainDialog));
		}
	}
}
