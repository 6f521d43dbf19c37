/*
 * Shows one hero cell of the quest hero list: name, level, support bonus percentage, a
 * non-animated UI character and that hero's mana type icons. SetHero fills the cell and calls
 * SetIsOnQuest. While the hero's quest is in the Running state, a repeating timer refreshes the
 * countdown and shuts itself off once the quest is finished or the hero is cleared. The animator's
 * selection and slot flags are set from outside, and clicks are forwarded to ClickCallback.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Animation;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class QuestHeroCellRenderer : AWidget
    {
        /// <summary>
        /// Shrink factor applied to each mana icon after it is reset to its native sprite size.
        /// </summary>
        private const float manaIconScale = 0.57f;
        
        [SerializeField] private LocalizedTextComponent heroNameTxt;
        [SerializeField] private LocalizedTextComponent heroLevelTxt;
        [SerializeField] private LocalizedTextComponent supportBonusTxt;
        [SerializeField] private LocalizedTextComponent questTimerTxt;
        
        [SerializeField] private HeroAnchor heroAnchor;
        
        [SerializeField] private AdvancedAnimator animator;
        [SerializeField] private Image[] manaIcons;
        [SerializeField] private Button button;

        private readonly LocalizedTimerWithUnits timerText =
            new LocalizedTimerWithUnits(TimeSpan.Zero, 2);

        /// <summary>
        /// Non-null only while the countdown is registered; SetIsOnQuest and ClearQuestTimer keep
        /// it to at most one timer.
        /// </summary>
        private TimerHandle questTimerHandle;

        public Hero Hero { get; private set; }
        public Action ClickCallback { get; set; }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            button.onClick.AddListener(OnClicked);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            
            // Stops the countdown so the TimerService no longer calls back into a destroyed cell.
            ClearQuestTimer();
        }

        public void SetHero(Hero hero)
        {
            // A null hero clears the Hero reference and the countdown instead of filling the cell.
            if (hero == null)
            {
                ClearCell();
                return;
            }

            Hero = hero;

            heroNameTxt.SetText(new LocalizedText(hero.Definition.Details.CharacterName));

            heroLevelTxt.SetText(new LocalizedText("label_heroLevel_questSlot", hero.Level));
            supportBonusTxt.SetText(
                new LocalizedPercentageBonus(SuperSpellTypes.GetSupportSlotBonus(hero.Level)));

            //Anim
            UISpineCharacter heroUiPrefab = UnityEngine.Object.Instantiate(hero.ActiveSkin.LoadUiPrefab());
            heroUiPrefab.SetAnimated(false);
            heroAnchor.SetHero(heroUiPrefab, -1f);

            // The pooled list is returned right after the icons are set, so it must not be used
            // after the Pool call.
            var manaList = ListPool<ManaDefinition>.Get();
            hero.Definition.SpellTree.GetUsedManaTypes(manaList);

            // Bounded by both counts: a hero with 4 mana types and 3 icon slots shows only the
            // first 3.
            for (int i = 0; i < manaList.Count && i < manaIcons.Length; i++)
            {
                Image icon = manaIcons[i];
                icon.sprite = manaList[i].ColoredIcon;
                // SetNativeSize resets the size before scaling, so repeated SetHero calls do not
                // shrink icons cumulatively; a 100x100 sprite ends at 57x57.
                icon.SetNativeSize();
                
                icon.rectTransform.sizeDelta *= manaIconScale;
            }
            ListPool<ManaDefinition>.Pool(manaList);
            
            // The countdown runs only when the hero's quest is in the Running state.
            SetIsOnQuest(Hero.RunningQuest != null 
                         && Hero.RunningQuest.GetState() == MapReward.ERewardStates.Running);
        }

        public void ClearCell()
        {
            Hero = null;
            
            ClearQuestTimer();
        }

        /// <summary>
        /// Timer callback: it keeps counting while the hero still has an unfinished quest; once the
        /// quest finishes or the hero is cleared, it removes its own timer and drops the on-quest
        /// flag.
        /// </summary>
        private void UpdateQuestTimer()
        {
            if (Hero != null
                && Hero.RunningQuest != null
                && Hero.RunningQuest.GetState()
                != MapReward.ERewardStates.Finished)
            {
                timerText.SetDuration(TimeSpan.FromSeconds(Hero.RunningQuest.TimeLeft));
                questTimerTxt.SetText(timerText);
            }
            else
            {
                ClearQuestTimer();
                SetIsOnQuest(false);
            }
        }

        private void ClearQuestTimer()
        {
            if (questTimerHandle != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(questTimerHandle);
                questTimerHandle = null;
            }
        }

        public void SetIsMainSlot(bool isMainSlot)
        {
            animator.SetBool("IsMainSlot", isMainSlot);
        }

        public void SetSelected(bool isSelected)
        {
            animator.SetBool("Selected", isSelected);
        }

        public void SetSelectable(bool isSelectable)
        {
            button.interactable = isSelectable;
            animator.SetBool("Selectable", isSelectable);
        }

        public void SetIsOnQuest(bool isOnQuest)
        {
            if (isOnQuest)
            {
                // The null check avoids registering a second timer when SetHero runs again for a
                // hero already on a quest.
                if (questTimerHandle == null)
                    questTimerHandle = GlobalContext.GetService<TimerService>()
                        .AddTimer(UpdateQuestTimer, 1f, true, 0f, false);
            }
            else
            {
                ClearQuestTimer();
            }
            
            animator.SetBool("IsOnQuest", isOnQuest);
        }

        private void OnClicked()
        {
            // TryInvoke is used so that a cell without a callback ignores the click.
            ClickCallback.TryInvoke();
        }
    }
}
