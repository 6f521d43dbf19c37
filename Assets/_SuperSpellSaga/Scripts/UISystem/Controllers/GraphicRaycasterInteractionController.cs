/*
 * Keeps a GraphicRaycaster's enabled flag equal to the inherited interactable state, so UI
 * raycasts stop while any caller blocks interaction.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Controllers
{
    public class GraphicRaycasterInteractionController : InteractionController
    {
        private readonly GraphicRaycaster raycaster;

        /// <summary>
        /// The only way to build one, since the constructor is private; the initial Update syncs
        /// the raycaster, which becomes enabled because nothing blocks yet.
        /// </summary>
        public static GraphicRaycasterInteractionController Create(GraphicRaycaster raycaster)
        {
            var result = new GraphicRaycasterInteractionController(raycaster);
            result.Update();

            return result;
        }

        private GraphicRaycasterInteractionController(GraphicRaycaster raycaster)
        {
            this.raycaster = raycaster;
        }

        protected override void Update()
        {
            raycaster.enabled = IsInteractable();
        }
    }
}
