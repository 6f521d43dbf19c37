/*
 * Holds the splash scene until the logo is shown and a minimum time has passed, then switches to
 * the loading screen. OnLogoShown starts loading the loading screen scene additively at high
 * background priority with activation held back. DurationRoutine releases activation after
 * minimalDuration seconds. Only then does the operation complete, so OnLoadingCompleted makes the
 * new scene active, restores normal priority and unloads the splash scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ILogger = Galbezo.Scripts.Logger.IGalbezoLogger;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.LoadingScreen
{
  public class SplashscreenController : MonoBehaviour
  {
    private static readonly ILogger LOGGER = LogManager.GetLogger(typeof(SplashscreenController));

    [SerializeField] private LogoWidget logoWidget;
    [SerializeField] private float minimalDuration = 2.0f;

    private AsyncOperation loadingOperation;

    private void Awake()
    {
      logoWidget.ShownEvent += OnLogoShown;
    }

    private void OnLogoShown()
    {
      LOGGER.LogDebug("Start loading screen loading.");

      Application.backgroundLoadingPriority = ThreadPriority.High;

      loadingOperation = SceneManager.LoadSceneAsync(Constants.Scenes.LoadingScreen.SceneName, LoadSceneMode.Additive);
      // Holding activation keeps the splash visible for at least minimalDuration, even if loading
      // finishes sooner.
      loadingOperation.allowSceneActivation = false;
      loadingOperation.completed += OnLoadingCompleted;

      StartCoroutine(DurationRoutine());
    }

    private void OnLoadingCompleted(AsyncOperation operation)
    {
      LOGGER.LogDebug("Scene loaded. Switching...");

      Application.backgroundLoadingPriority = ThreadPriority.Normal;

      SceneManager.SetActiveScene(SceneManager.GetSceneByName(Constants.Scenes.LoadingScreen.SceneName));
      SceneManager.UnloadSceneAsync(gameObject.scene);

      LOGGER.LogDebug("Scene unloaded.");
    }

    private System.Collections.IEnumerator DurationRoutine()
    {
      yield return new WaitForSeconds(minimalDuration);
      LOGGER.LogDebug("Duration finished.");

      loadingOperation.allowSceneActivation = true;
    }
  }
}
