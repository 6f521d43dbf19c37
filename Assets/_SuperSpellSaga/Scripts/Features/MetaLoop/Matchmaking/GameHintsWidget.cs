/*
 * Shows one localized hint at a time on the matchmaking screen, picked at random from serialized
 * entries whose feature is not locked, with a counter giving the hint's 1-based position. A new
 * hint is picked on widget initialization and on each press of the next button, preferring an
 * index different from the current one.
 */
using System;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking
{
    /// <summary>
    /// Widget controlling the hint text displayed on the matchmaking screen.
    /// </summary>
    public class GameHintsWidget : AWidget
    {
        [Serializable]
        private class Entry
        {
            /// <summary>
            /// The hint is eligible only while this feature's status is not LOCKED.
            /// </summary>
            public EFeatures Feature;
            public string LocaKey;
        }

        /// <summary>
        /// Hints as LOCA keys.
        /// </summary>
        [SerializeField]
        private Entry[] entries;

        [SerializeField]
        private LocalizedTextComponent hintTxt;
        [SerializeField]
        private LocalizedTextComponent hintCounterTxt;

        [SerializeField]
        private Button nextHintButton;

        /// <summary>
        /// Starts at -1 so the first pick can land on any index.
        /// </summary>
        private int activeHintIndex = -1;
        private LocalizedText counterText;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            nextHintButton.onClick.AddListener(OnShowNextHint);
            // The counter text is built once with a placeholder parameter and updated on each
            // pick.
            counterText = new LocalizedText("label_hintCounter_matchmakingDialog", 0);

            SetRandomHint();
        }

        private void SetRandomHint()
        {
            // With no entries the hint text is left unchanged.
            if (entries.Length == 0)
            {
                return;
            }

            int index = 0;
            int iterator = 0;
            // Draws random indices until one is unlocked and differs from the current hint, giving
            // up after 31 draws and keeping the last draw; with a single entry, a second pick
            // draws index 0 thirty-one times and shows it again.
            while (true)
            {
                index = UnityEngine.Random.Range(0, entries.Length);
                iterator++;

                if (!GlobalContext.GetService<FeatureService>().HasStatus(entries[index].Feature, EFeatureStatus.LOCKED) && index != activeHintIndex)
                {
                    break;
                }

                if (iterator > 30)
                {
                    break;
                }
            }

            activeHintIndex = index;
            hintTxt.SetText(new LocalizedText(entries[activeHintIndex].LocaKey));

            // The counter is 1-based: index 2 displays as 3.
            counterText.SetParameters(activeHintIndex + 1);
            hintCounterTxt.SetText(counterText);
        }

        private void OnShowNextHint()
        {
            SetRandomHint();
        }
    }
}
