/*
 * Drives a CanvasGroup from the state of its InteractionController base. Create builds the
 * controller and applies the current state at once, and each Update sets both interactable and
 * blocksRaycasts to IsInteractable().
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Controllers
{
    public class CanvasGroupInteractionController : InteractionController
    {
        private readonly CanvasGroup canvasGroup;

        public static CanvasGroupInteractionController Create(CanvasGroup canvasGroup)
        {
            var controller = new CanvasGroupInteractionController(canvasGroup);
            controller.Update();
            return controller;
        }

        private CanvasGroupInteractionController(CanvasGroup canvasGroup)
        {
            this.canvasGroup = canvasGroup;
        }

        protected override void Update()
        {
            var isInteractable = this.IsInteractable();
            this.canvasGroup.interactable = isInteractable;
            // Raycast blocking follows interactability, so a non-interactable group also lets
            // pointer hits pass through to whatever lies beneath it.
            this.canvasGroup.blocksRaycasts = isInteractable;
        }
    }
}
