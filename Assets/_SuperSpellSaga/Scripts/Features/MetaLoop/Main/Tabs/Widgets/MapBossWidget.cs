using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets
{
    /// <summary>
    /// The area boss on the world map: its name, the damage dealt to it so far (0 to 1) and its
    /// state (locked, active, finished), which the boss visuals play.
    /// </summary>
    public class MapBossWidget : AWidget
    {
        [SerializeField]
        private MapBossVisuals visuals;

        [SerializeField]
        private LocalizedTextComponent bossNameTxt;

        [SerializeField]
        private ProgressBar damageBar;

        public void SetBoss(BotDefinition boss)
        {
            if (bossNameTxt != null)
            {
                bossNameTxt.SetText(boss != null && boss.BotCharacter != null
                    ? new LocalizedText(boss.BotCharacter.Details.CharacterName)
                    : EmptyText.Instance);
            }
        }

        /// <summary>
        /// The share of the boss's hit points already dealt, from 0 to 1.
        /// </summary>
        public void SetBossDamage(float damage)
        {
            if (damageBar != null)
            {
                damageBar.SetProgress(Mathf.Clamp01(damage));
            }
        }

        public void SetState(EMapBossStates state, bool instant)
        {
            if (visuals != null)
            {
                visuals.SetState(state, instant);
            }
        }

        /// <summary>
        /// Resets the widget before it goes back to its pool.
        /// </summary>
        public void Clear()
        {
            SetBoss(null);
            SetBossDamage(0f);
        }
    }
}
