/*
 * Shows one spell-point reward in the quest reward summary. It displays the hero's name, either a
 * new-spell label or the point amount, the spell card and an upgrade arrow. Convertible cells get
 * select and deselect buttons that toggle the cell and notify a parent delegate after each toggle.
 * Button listeners are attached only through SetInteractable, which also detaches them when the
 * widget is destroyed. The animator drives the show, burn, select and deselect states, and Burn
 * strips the cell down to its card.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.UI.Helpers;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog
{
    public class SpellPointRewardSummaryCell : AWidget
    {
        private static class AnimationParams
        {
            /// <summary>
            /// Burn and Trigger_Burn hash the same name: one is used as a state for Play, the other
            /// as a trigger.
            /// </summary>
            public static readonly int Burn = Animator.StringToHash("Burn");
            public static readonly int Show = Animator.StringToHash("Show");

            public static readonly int Trigger_Burn = Animator.StringToHash("Burn");
            public static readonly int Trigger_Select = Animator.StringToHash("Select");
            public static readonly int Trigger_Deselect = Animator.StringToHash("Deselect");

            public static readonly int Bool_Convertible = Animator.StringToHash("Convertible");
        }

        [SerializeField] private SpellCardVisualizer visualizer;

        [SerializeField] private LocalizedTextComponent heroNameTxt;
        [SerializeField] private LocalizedTextComponent rewardTxt;

        [SerializeField] private UpgradeArrow upgradeArrow;

        [SerializeField] private UILayouter layouter;

        [SerializeField] private Button infoButton;
        [SerializeField] private Button selectButton;
        [SerializeField] private Button deselectButton;

        [SerializeField] private GameObject visuals;

        [SerializeField] private Animator animator;

        private CellSelectedDelegate onSelectedDelegate;

        public bool IsSelected { get; private set; } = false;

        public SpellPointsReward Reward { get; private set; }

        public bool IsConvertible { get; private set; } = false;

        public RectTransform ConversionAnchor => selectButton.rectTransform();

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            
            SpriteRendererHelper.SetSortingLayerInHierarchy(visualizer.gameObject, "UI", false);
        }

        protected override void DestroyWidget()
        {
            // Detaches all button listeners before the widget is torn down.
            SetInteractable(false);

            base.DestroyWidget();
        }

        public void SetReward(SpellPointsReward reward, bool convertible,
              CellSelectedDelegate selectDelegate)
        {
            this.Reward = reward;
            this.onSelectedDelegate = selectDelegate;
            
            // The name is read from the owner of the spell's owner, so the rewarded spell must
            // belong to a hero that has a definition.
            heroNameTxt.SetText(new LocalizedText((string)reward.Spell.Owner.Owner.Definition.Details.CharacterName));

            if (reward.UnlockedSpell)
            {
                rewardTxt.SetText(new LocalizedText("label_newSpell_questRewards"));
            }
            else
            {
                rewardTxt.SetText(new LocalizedRewardAmount(reward.SpellPoints));
            }

            visualizer.SetSpell(reward.Spell.SpellDefinition);

            // The arrow shows when the spell can level up and already has enough spell points. It
            // animates only if the player's soft currency also covers the cost. Example: a cost of
            // 200 with 150 soft currency gives a still arrow, and with 250 an animated one.
            if (reward.Spell.HasNextLevel() && reward.Spell.HasEnoughSpellPointsForUpgrade())
            {
                upgradeArrow.SetVisible(true);
                SpellUpgradeCost upgradeCost = reward.Spell.GetUpgradeCost();
                bool canAffordLevelUp = upgradeCost.SoftCurrency <= GlobalContext.GetService<CurrencyService>().GetPlayerSoftCurrency();
                upgradeArrow.SetAnimated(canAffordLevelUp);
            }
            else
            {
                upgradeArrow.SetVisible(false);
            }

            // Non-convertible cells hide both toggle buttons, and the animator's Convertible flag
            // is kept equal to IsConvertible.
            IsConvertible = convertible;
            selectButton.gameObject.SetActive(convertible);
            deselectButton.gameObject.SetActive(convertible);

            animator.SetBool(AnimationParams.Bool_Convertible, IsConvertible);
        }

        public void Burn(bool instant = false)
        {
            upgradeArrow.SetVisible(false);
            
            rewardTxt.SetText(EmptyText.Instance);
            heroNameTxt.SetText(EmptyText.Instance);
            
            infoButton.gameObject.SetActive(false);
            selectButton.gameObject.SetActive(false);
            deselectButton.gameObject.SetActive(false);
            
            // An instant burn jumps straight to 99 percent of the Burn state instead of playing it
            // from the start.
            if (instant) 
            {
                animator.Play(AnimationParams.Burn, 0, 0.99f);
            }
            else
            {
                animator.SetTrigger(AnimationParams.Trigger_Burn);
            }
        }

        /// <summary>
        /// Like the instant burn, this jumps the Show state to near its end, then relayouts.
        /// </summary>
        public void ShowInstant()
        {
            SetVisible(true);
            animator.Play(AnimationParams.Show, 0, 0.99f);
            layouter.Relayout();
        }

        public void SetVisible(bool isVisible)
        {
            visuals.SetActive(isVisible);
            // Reapplied on every visibility change so the animator's Convertible flag keeps
            // matching IsConvertible.
            animator.SetBool(AnimationParams.Bool_Convertible, IsConvertible);
            layouter.Relayout();
        }

        public void SetInteractable(bool interactable)
        {
            // Removing before adding means repeated calls never stack duplicate listeners. Passing
            // false leaves the buttons without these handlers.
            infoButton.onClick.RemoveListener(OnShowDetails);
            selectButton.onClick.RemoveListener(OnSelected);
            deselectButton.onClick.RemoveListener(OnSelected);

            if (interactable)
            {
                infoButton.onClick.AddListener(OnShowDetails);
                selectButton.onClick.AddListener(OnSelected);
                deselectButton.onClick.AddListener(OnSelected);
            }
        }

        /// <summary>
        /// The select and deselect buttons both land here and flip the same flag. The delegate gets
        /// no argument, so listeners read IsSelected for the new state.
        /// </summary>
        private void OnSelected()
        {
            IsSelected = !IsSelected;

            animator.SetTrigger(IsSelected ? AnimationParams.Trigger_Select : AnimationParams.Trigger_Deselect);

            onSelectedDelegate?.Invoke();
        }

        /// <summary>
        /// Reads Reward.Spell, so SetReward must have run first.
        /// </summary>
        private void OnShowDetails()
        {
            SpellDetailsDialogContext context =
                SpellDetailsDialogContext.CreateFromSpellVo(Reward.Spell, false);
            GlobalContext.GetSignal<Assets._SuperSpellSaga.Scripts.UISystem.Signals.OpenDialogSignal>()
                .Dispatch<SpellDetailsDialog>(context);
        }
    }
}
