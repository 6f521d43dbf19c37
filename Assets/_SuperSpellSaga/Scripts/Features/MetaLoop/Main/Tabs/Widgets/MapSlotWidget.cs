using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets
{
    /// <summary>
    /// A map slot on the world map. It shows the widget of the slot's active reward, made by the
    /// reward widget factory for the reward's condition type; a slot without reward shows nothing.
    /// </summary>
    public class MapSlotWidget : AWidget
    {
        [SerializeField]
        private Transform rewardContainer;

        [SerializeField]
        private Button button;

        private ISlotRewardWidgetFactory rewardWidgetFactory;

        private SlotRewardWidget rewardWidget;

        public MapSlotDefinition SlotDefinition { get; private set; }

        /// <summary>
        /// Id of the slot's definition; -1 before a definition is set.
        /// </summary>
        public int SlotId => SlotDefinition != null ? (int)SlotDefinition.Id : -1;

        public void SetSlotDefinition(MapSlotDefinition slotDefinition)
        {
            SlotDefinition = slotDefinition;
        }

        public void SetSlotRewardWidgetFactory(ISlotRewardWidgetFactory factory)
        {
            rewardWidgetFactory = factory;
        }

        /// <summary>
        /// A reward of the kind already shown is handed to the existing widget; any other reward
        /// replaces it. A null slot or one without reward clears the slot.
        /// </summary>
        public void SetSlotData(MapSlot slot)
        {
            MapReward reward = slot != null ? slot.ActiveMapReward : null;
            if (reward == null)
            {
                ClearSlot();
                return;
            }

            SetInteractable(true);
            if (rewardWidget != null && rewardWidget.RewardConditionType == reward.RewardDefinition.ConditionType)
            {
                rewardWidget.SetReward(reward);
                return;
            }

            ClearSlot();
            rewardWidget = rewardWidgetFactory != null ? rewardWidgetFactory.InstantiateWidget(reward) : null;
            if (rewardWidget != null)
            {
                rewardWidget.transform.SetParent(rewardContainer != null ? rewardContainer : transform, false);
                rewardWidget.SetReward(reward, true);
            }
        }

        public void ClearSlot()
        {
            if (rewardWidget != null)
            {
                Destroy(rewardWidget.gameObject);
                rewardWidget = null;
            }
        }

        public void Spawn()
        {
            if (rewardWidget != null)
            {
                rewardWidget.Spawn();
            }
        }

        public void Collect()
        {
            if (rewardWidget != null)
            {
                rewardWidget.Collect();
            }
        }

        public void SetInteractable(bool isInteractable)
        {
            if (button != null)
            {
                button.interactable = isInteractable;
            }
        }
    }
}
