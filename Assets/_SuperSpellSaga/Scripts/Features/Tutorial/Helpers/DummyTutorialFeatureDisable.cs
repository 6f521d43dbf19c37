/*
 * Shows the target object only if the referenced tutorial game mode reports its tutorial as
 * finished; this is checked once, at Start.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Helpers
{
    public class DummyTutorialFeatureDisable : MonoBehaviour
    {
        [SerializeField] private GameObject target;

        [SerializeField] private TutorialGameModeDefinition tutorialGameMode;
        
        void Start()
        {
            target.SetActive(tutorialGameMode.HasFinishedTutorial);
        }

    }
}
