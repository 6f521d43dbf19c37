using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api
{
    /// <summary>
    /// Contract for a tutorial controller.
    /// </summary>
	public interface ITutorialController
    {
        /// <summary>
        /// Attaches a game object as tutorial canvas.
        /// </summary>
        /// <param name="gameObject">Tutorial.</param>
        void AttachToCanvas( GameObject gameObject );
    }   
}
