/*
 * Runs the match loading screen: it instantiates the game mode's intro view, plays its intro, and
 * loads the match while the intro shows. It then plays the outro and starts the match. Control
 * passes through callbacks: the intro ending starts loading, the loader finishing starts the
 * outro, and the outro ending destroys the view and dispatches StartMatchSignal.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro
{
    public class MatchLoadingController : MonoBehaviour
    {
        [SerializeField]
        private Camera loadingScreenCamera;
        [SerializeField]
        private Loader loader;
        [SerializeField]
        private ArenaProjector arenaProjector;

        private MatchIntroView introView;

        private void Awake()
        {
            IMatchConfigurationModel configurationModel = GlobalContext.GetModel<IMatchConfigurationModel>();
            // Instantiated under this transform, keeping its local placement; its Canvas is then
            // bound to the loading camera in the UI sorting layer.
            introView = Instantiate(configurationModel.GameMode.GetIntroView(), transform, false);

            Canvas introCanvas = introView.GetComponent<Canvas>();
            introCanvas.worldCamera = loadingScreenCamera;
            introCanvas.sortingLayerName = "UI";
        }

        private void Start()
        {
            introView.SetCallbacks(OnIntroFinished, OnOutroFinished);
            // Callbacks must be in place before PlayIntro enables the animator, since its state
            // events invoke them.
            introView.Setup();
            introView.PlayIntro();
        }

        private void OnIntroFinished()
        {
            StartLoading();
        }

        public void OnOutroFinished()
        {
            Destroy(introView.gameObject);
            StartMatch();
        }

        private void StartLoading()
        {
            // Unused assets are unloaded before loading starts and again after it finishes.
            Resources.UnloadUnusedAssets();
            SetupLoader();
            loader.Load();
        }

        private void OnMatchLoaded()
        {
            Resources.UnloadUnusedAssets();
            introView.PlayOutro();
        }

        private void StartMatch()
        {
            GlobalContext.GetSignal<StartMatchSignal>().Dispatch();
        }

        private void SetupLoader()
        {
            IMatchConfigurationModel configurationModel = GlobalContext.GetModel<IMatchConfigurationModel>();
            configurationModel.GameMode.GetMatchLoader().SetupLoader(loader);
            // Subscribed after the steps are added; the handler plays the outro once loading
            // finishes.
            loader.OnLoadingFinished += OnMatchLoaded;
        }
    }
}
