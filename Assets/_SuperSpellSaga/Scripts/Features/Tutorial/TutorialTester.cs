/*
 * Builds a test tutorial at runtime: it creates a GameObject with a TutorialController, registers
 * a fixed list of steps and starts it.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial
{
    public class TutorialTester : MonoBehaviour
    {
        public GameObject somePrefab;

        public void StartTestTutorial ()
        {
            GameObject tutorialObject = new GameObject("TutorialController");
            impl.TutorialController tController = tutorialObject.AddComponent<impl.TutorialController>();

            tController.RegisterStep(new LogTutorialStep("Hello World from the new Tutorial! :D"));
            tController.RegisterStep(new impl.TutorialSteps.WaitForNextWaveTutorialStep());
            var instantiateTutorialStep = new InstantiateGameObjectTutorialStep(this.somePrefab, null);
            tController.RegisterStep(instantiateTutorialStep);
            tController.RegisterStep(new DelayTutorialStep(5f));
            // Takes the instantiate step instance itself, which ties this destroy step to the
            // instantiate step registered above.
            tController.RegisterStep(new DestroyGameObjectTutorialStep(instantiateTutorialStep));
            tController.RegisterStep(new LogTutorialStep("Tutorial already finished :("));

            tController.StartTutorial();
        }
    }
}
