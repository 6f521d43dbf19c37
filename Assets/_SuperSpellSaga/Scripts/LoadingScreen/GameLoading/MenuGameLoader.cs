/*
 * Moves from the loading screen to the menu: LoadMenu stores the observer and runs Load, which
 * adds the Menu scene, makes it active, finishes the progress bar and unloads the loading screen's
 * own scene. While the scene load runs, Update maps its progress into the range above the
 * observer's pre-scene value.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using ILogger = Galbezo.Scripts.Logger.IGalbezoLogger;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading
{
  public class MenuGameLoader : MonoBehaviour
  {
    private static readonly ILogger LOGGER = LogManager.GetLogger(typeof(MenuGameLoader));

    [SerializeField] private float waitDuration = 1;
    [SerializeField] private DialogController dialogController;

    private IGameLoadingObserver loadingObserver;
    private AsyncOperation sceneLoadingOperation;

    public void LoadMenu(IGameLoadingObserver loadingObserver)
    {
      this.loadingObserver = loadingObserver;
      StartCoroutine(Load());
    }

    private void Update()
    {
      if (sceneLoadingOperation == null || sceneLoadingOperation.isDone)
      {
        return;
      }
      int currentProgress = loadingObserver.GetPreSceneLoadingProgress();
      // Scene progress fills only the remaining share: with a pre-scene value of 50 and operation
      // progress 0.5, toLoad is 25 and 75 is reported.
      float toLoad = (100 - currentProgress) * sceneLoadingOperation.progress;
      loadingObserver.ReportProgress(currentProgress + Mathf.RoundToInt(toLoad), false);
    }

    private IEnumerator Load()
    {
      // The bar first jumps instantly to the pre-scene value, so Update's mapping starts from
      // where the observer left off.
      loadingObserver.ReportProgress(loadingObserver.GetPreSceneLoadingProgress(), true);
      // Let the frame finish before continuing. This will make the progress view appear correctly.
      yield return null;

      var eventSystem = EventSystem.current;
      if (eventSystem != null)
      {
        Destroy(eventSystem.gameObject);
      }
      // The current EventSystem and the dialog controller are destroyed before the Menu scene is
      // added next to this one.
      Destroy(dialogController);

      // Load 'Menu' scene.
      sceneLoadingOperation = SceneManager.LoadSceneAsync(Constants.Scenes.Menu.SceneName, LoadSceneMode.Additive);

      yield return sceneLoadingOperation;
      // Clearing the operation stops Update from reporting once the scene is in.
      sceneLoadingOperation = null;
      SceneManager.SetActiveScene(SceneManager.GetSceneByName(Constants.Scenes.Menu.SceneName));

      // 99 is held for waitDuration seconds before 100 is shown.
      loadingObserver.ReportProgress(99, true);

      yield return new WaitForSeconds(waitDuration);

      loadingObserver.ReportProgress(100, true);

      // If not waiting a frame, it ends up in some black screen state until the menu is loaded...
      yield return null;

      LOGGER.LogInfo("Unloading LoadingScreen.");
      // This unloads the scene that holds this loader, so it is the coroutine's last step.
      SceneManager.UnloadSceneAsync(gameObject.scene, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects).completed += OnSceneUnloaded;
    }

    private void OnSceneUnloaded(AsyncOperation op)
    {
    }
  }
}
