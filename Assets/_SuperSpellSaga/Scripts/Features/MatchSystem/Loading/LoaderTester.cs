/*
 * Test component that, on Start, requires a Loader on its own GameObject and queues a single step
 * that loads the GameUI scene additively. It then starts loading and mirrors each progress update
 * into a percentage text and a progress bar.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using TMPro;
using UnityEngine;
using UnityUtilities.Extensions;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading
{
    public class LoaderTester : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI txt;
        [SerializeField]
        private ProgressBar progressBar;
        [SerializeField]
        private System.Collections.Generic.List<SpellDefinition> spells;

        private void Start()
        {
            Loader loader = this.gameObject.RequireComponent<Loader>();
            // Both handlers are attached before Load is called, so events raised during loading
            // reach them.
            loader.OnLoadingFinished += () => Debug.Log("Loading finished!");
            loader.OnLoadingProgressUpdated += OnProgressUpdated;

            loader.AddLoadingStep(new Loading.LoadingSteps.AdditiveSceneLoadingStep(Constants.Scenes.GameUI));

            loader.Load();
        }

        private void OnProgressUpdated(float progress)
        {
            // Progress is formatted with the 0% pattern, so 0.5 shows as 50%. The result is
            // wrapped as fixed localized text.
            txt.SetLocalizedText(new Features.Localization.Entities.FixedLocalizedText(progress.ToString("0%")));
            progressBar.SetProgress(progress);
        }
    }
}
