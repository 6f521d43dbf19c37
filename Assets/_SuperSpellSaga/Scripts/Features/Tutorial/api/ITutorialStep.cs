using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using System.Collections;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.api
{	
    /// <summary>
    /// Interface for tutorial step.
    /// </summary>
	public interface ITutorialStep
    {
        /// <summary>
        /// Execute the tutorial step. Call yield within the method
        /// to wait until conditions are met and the step executed. Called
        /// as a coroutine.
        /// </summary>
        /// <param name="controller">The controller that holds the data and functions to play a tutorial.</param>
        /// <returns></returns>
        IEnumerator Execute( ITutorialController controller );
    }
}
