/*
 * Starts the tutorial match: LoadTutorial stores the observer and runs Load, which fills the bar
 * to 100, waits a frame and then its end, starts matchmaking on the tutorial game mode and
 * dispatches LoadMatchSignal with the returned participants.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading
{
  public class TutorialGameLoader : MonoBehaviour
  {
    [SerializeField] private TutorialGameModeDefinition tutorialGameMode;

    private IGameLoadingObserver loadingObserver;

    public void LoadTutorial(IGameLoadingObserver loadingObserver)
    {
      this.loadingObserver = loadingObserver;

      StartCoroutine(Load());
    }

    private IEnumerator Load()
    {
      loadingObserver.ReportProgress(100, true);
      yield return null;

      yield return new WaitForEndOfFrame();

      // Only the first callback is supplied; it wraps the participants and the tutorial mode into
      // MatchLoadParameters.
      tutorialGameMode.MatchmakingController.StartMatchmaking(
        participants =>
        {
          MatchLoadParameters loadParameters = new MatchLoadParameters(tutorialGameMode, participants);
          GlobalContext.GetSignal<LoadMatchSignal>().Dispatch(loadParameters);
        }, null, null);
    }
  }
}
