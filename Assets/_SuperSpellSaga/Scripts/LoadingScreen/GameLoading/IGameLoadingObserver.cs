/*
 * Receives loading progress, optionally applied instantly, and reports progress made before scene
 * loading.
 */
namespace Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading
{
    public interface IGameLoadingObserver
    {
        void ReportProgress( int progress, bool instant );
        int GetPreSceneLoadingProgress();
    }
}
