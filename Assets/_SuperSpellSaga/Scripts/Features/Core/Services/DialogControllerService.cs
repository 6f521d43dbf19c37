/*
 * Keeps registered dialog controllers in registration order, without duplicates. Controller
 * returns the first entry that is not null, or null when there is none.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using GameUtilities.Communication.Services.api;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Services {
	public class DialogControllerService : IService{
		private readonly List<DialogController> dialogControllers;

		public DialogControllerService()
		{
			dialogControllers = new List<DialogController>();
		}

		public DialogController Controller => dialogControllers.Find(x => x != null);

		public void Register(DialogController instance) {
			if (!dialogControllers.Contains(instance)) {
				dialogControllers.Add(instance);
			}
		}

		public void Unregister(DialogController instance) {
			// Removes only the first match, which is the only one because Register skips
			// duplicates.
			dialogControllers.Remove(instance);
		}
	}
}
