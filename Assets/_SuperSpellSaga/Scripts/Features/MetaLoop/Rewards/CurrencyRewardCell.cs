/*
 * Currency version of RewardCell. SetupShow looks up the currency definition for the reward's
 * RewardType through CurrencyService, takes its icon and audio provider, and binds an amount text
 * set to zero. SetAmount, which RewardCell calls during its count-up, refreshes that text.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards
{
    public class CurrencyRewardCell : RewardCell
    {
        [SerializeField]
        private Image icon;

        [SerializeField]
        private LocalizedTextComponent amountTxt;

        /// <summary>
        /// Rebuilt on every SetupShow; if SetAmount is called before any SetupShow, SetAmount
        /// creates it on demand.
        /// </summary>
        private LocalizedRewardAmount amountText;
        private AAudioProvider audioProvider;

        protected override void SetupShow(IReward reward)
        {
            base.SetupShow(reward);
            var currencyDefinition = GlobalContext.GetService<CurrencyService>().GetCurrencyDefinition(reward.RewardType);
            icon.sprite = currencyDefinition.Icon;
            amountText = new LocalizedRewardAmount(0);
            amountTxt.SetText(amountText);
            audioProvider = currencyDefinition.AudioProvider;
        }

        public override void SetAmount(int amount)
        {
            if (amountText == null)
            {
                amountText = new LocalizedRewardAmount(amount);
                amountTxt.SetText(amountText);
            }
            amountText.SetAmount(amount);
            amountTxt.UpdateText();
        }

        /// <summary>
        /// Plays a clip from the stored currency's audio provider through AudioPlayerService. It
        /// does nothing for currencies without an audio provider, or before SetupShow has run.
        /// </summary>
        private void Event_PlayAudio()
        {
            if (audioProvider != null)
            {
                var audioPlayer = GlobalContext.GetService<AudioPlayerService>();
                audioPlayer.PlaySound(audioProvider.GetAudioClip());
            }
        }
    }
}
