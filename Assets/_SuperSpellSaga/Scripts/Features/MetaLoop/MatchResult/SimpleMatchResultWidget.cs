/*
 * Match result screen that plays one legacy Animation clip on intro and finishes on the first
 * click or Step call. Initialization subscribes the click handler, stops the clip from playing on
 * its own, disables clicks and hides the continue overlay. ShowIntro restarts the clip in a
 * coroutine that enables clicks only after the clip's full length has elapsed.
 */
using System.Collections;
using _SuperSpellSaga.Scripts.Game.UI;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets.Source.Prefabed;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class SimpleMatchResultWidget : MatchResultWidget
    {
        [SerializeField] private ClickablePanel clickArea;
        [SerializeField] private Animation animator;
        [PrefabLink] [SerializeField] private ContinueOverlay continueOverlay;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            clickArea.OnClickedEvent += OnClicked;

            animator.playAutomatically = false;
            animator.Stop();

            clickArea.enabled = false;

            continueOverlay.Hide(true);
        }

        public override void ShowIntro(Hero hero)
        {
            base.ShowIntro(hero);
            continueOverlay.Hide(true);
            // Stops any earlier intro coroutine, so its wait cannot enable clicks before the
            // restarted clip has finished.
            StopAllCoroutines();
            StartCoroutine(PlayAnimation());
        }

        private IEnumerator PlayAnimation()
        {
            clickArea.enabled = false;
            animator.Play();
            // The wait uses the clip's length, so clicks stay disabled for exactly one
            // playthrough.
            yield return new WaitForSeconds(animator.clip.length);
            clickArea.enabled = true;
        }

        /// <summary>
        /// Finishes the widget directly, regardless of whether the click area is enabled yet.
        /// </summary>
        public override void Step()
        {
            OnClicked();
        }

        private void OnClicked()
        {
            Finish();
        }

        private void Event_ShowContinue()
        {
            // Shows the continue overlay, which initialization and ShowIntro both hide.
            continueOverlay.Show(false);
        }
    }
}
