/*
 * Lets several callers block interaction independently. Interaction counts as allowed only when no
 * caller holds a block, and subclasses apply the state in Update.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Controllers
{
    public abstract class InteractionController : IInteractionController
    {
        private readonly List<object> anchors;

        protected abstract void Update();

        protected InteractionController()
        {
            anchors = new List<object>();
        }

        public bool IsInteractable()
        {
            return anchors.Count == 0;
        }

        /// <summary>
        /// Repeated blocks by one caller count once, and an unblock by an unknown caller is
        /// ignored. Update runs after each newly added block and after the last block is lifted.
        /// </summary>
        public void SetInteractable(object caller, bool interactable)
        {
            if (interactable)
            {
                if (anchors.Remove(caller) && anchors.Count == 0)
                {
                    Update();
                }
            }
            else if (!anchors.Contains(caller))
            {
                anchors.Add(caller);
                Update();
            }
        }
    }
}
