/*
 * Shows a hero-key reward: a localized key count, a still copy of the hero's current skin, and
 * visibility driven by an animator bool.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.CellRenderers
{
    public class HeroKeyRewardCell : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private LocalizedTextComponent keysTxt;

        [SerializeField]
        private HeroAnchor heroAnchor;

        /// <summary>
        /// Each call instantiates a new UI widget from the hero's active skin, turns its animation
        /// off and hands it to the anchor; the amount fills the localized key label.
        /// </summary>
        public void SetReward (HeroKeysReward reward)
        {
            this.keysTxt.SetText(new LocalizedText("label_keyAmount_keyRewards", reward.Amount));

            UISpineCharacter characterWidget = Instantiate (reward.Hero.ActiveSkin.LoadUiPrefab());
            characterWidget.SetAnimated(false);
            this.heroAnchor.SetHero (characterWidget);
        }

        public void SetVisible (bool isVisible)
        {
            this.animator.SetBool("IsVisible", isVisible);
        }

        /// <summary>
        /// Playing "Idle" directly jumps to the resting state instead of waiting for the IsVisible
        /// transition.
        /// </summary>
        public void ShowInstantly ()
        {
            this.SetVisible(true);
            this.animator.Play("Idle");
        }
    }
}
