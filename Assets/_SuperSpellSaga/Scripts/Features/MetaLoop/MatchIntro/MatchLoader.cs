/*
 * Adds the match loading steps to a Loader in a fixed order: arena, spells, grid, UI, then any
 * extra steps queued through AddLoadingStep. The public fields tune this: GridPrefab is the grid
 * prefab path, and InputEnabled decides whether the input UI is loaded. Extra steps are kept in a
 * lazily created list and are appended in insertion order each time SetupLoader runs.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading.LoadingSteps;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro
{
    public class MatchLoader : IMatchLoader
    {
        public bool InputEnabled = true;
        public string GridPrefab = "Prefabs/Match/MatchGrids";
        public bool AllowCheats = true;

        /// <summary>
        /// Null until the first AddLoadingStep call; SetupAdditionalLoading treats null as having
        /// no extra steps.
        /// </summary>
        private List<ILoadingStep> additionalLoadingSteps;

        public void SetupLoader(Loader loader)
        {
            // Steps are added in this order, so queued extra steps always come last.
            SetupArenaLoading(loader);
            SetupSpellLoading(loader);
            SetupGridLoading(loader);
            SetupUILoading(loader);
            SetupAdditionalLoading(loader);
        }

        public void AddLoadingStep(ILoadingStep loadingStep)
        {
            if (additionalLoadingSteps == null)
            {
                additionalLoadingSteps = new List<ILoadingStep>();
            }
            additionalLoadingSteps.Add(loadingStep);
        }

        private void SetupDevsToolsLoading(Loader loader)
        {
            loader.AddLoadingStep(new PrefabLoadingStep(
                "Prefabs/Development/MatchCheater")
            );
        }

        private void SetupUILoading(Loader loader)
        {
            loader.AddLoadingStep(new UIPrefabLoadingStep(
                "Prefabs/Match/GameUI"));

            // With InputEnabled false, only the game UI prefab is loaded and the input UI is left
            // out.
            if (InputEnabled)
            {
                loader.AddLoadingStep(new UIPrefabLoadingStep(
                    "Prefabs/Match/MatchInputUI"));
            }
        }

        private void SetupArenaLoading(Loader loader)
        {
            IGameMode gameMode = GlobalContext.GetModel<IMatchConfigurationModel>().GameMode;
            SuperSpellPlayer player = GlobalContext.GetService<PlayerService>().GetLocalPlayer();
            SuperSpellPlayer opponent = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();

            // The arena path comes from the configured game mode's arena provider; the local
            // player and the opponent are passed to the step with it.
            string arenaAssetPath = gameMode.GetArenaProvider().GetArenaAssetPath();
            loader.AddLoadingStep(new ArenaLoadingStep(arenaAssetPath, player, opponent));
        }

        private void SetupGridLoading(Loader loader)
        {
            loader.AddLoadingStep(new GridLoadingStep(GridPrefab));
        }

        private void SetupSpellLoading(Loader loader)
        {
            loader.AddLoadingStep(new SpellsLoadingStep());
        }

        private void SetupAdditionalLoading(Loader loader)
        {
            if (additionalLoadingSteps != null)
            {
                foreach (ILoadingStep item in additionalLoadingSteps)
                {
                    loader.AddLoadingStep(item);
                }
            }
        }
    }
}
