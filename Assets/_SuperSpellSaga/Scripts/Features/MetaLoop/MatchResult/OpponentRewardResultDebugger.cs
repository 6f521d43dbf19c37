/*
 * Lets the opponent reward widget be tried by hand through methods exposed to the editor. Showing
 * first rebuilds the reward from rewardConfig and the current user's game state, stores it in
 * rewardData, gives that data to the widget, and only then shows it. Hiding and showing each pass
 * a callback that logs. A pointer press on this object forwards one click to the widget.
 */
using Assets._SuperSpellSaga.Scripts.Features.Cards.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using Assets._SuperSpellSaga.Scripts.Features.Debugging;
using Packages.Syrarel.Runtime.Attributes;
using ExposeToEditorAttribute = Packages.Syrarel.Runtime.Attributes.ExposeToEditorAttribute;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Debugging;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    /// <summary>
    /// Editor helper that fills the opponent reward widget with a dummy reward built from the
    /// config.
    /// </summary>
    public class OpponentRewardResultDebugger : BaseDebugger, IPointerDownHandler
    {
        public OpponentRewardResultWidget widget;
        public OpponentRewardResultWidget.RewardData rewardData;
        /// <summary>
        /// Read again on each Show, so edits made in the inspector take effect on the next Show.
        /// </summary>
        public DummyRewardCreator.RewardConfig rewardConfig;

        [ExposeToEditor("Show widget")]
        private void ShowWidget()
        {
            // Builds a fresh reward from the current user every time, overwriting the Reward set
            // in the inspector.
            rewardData.Reward = DummyRewardCreator.Create(rewardConfig, GlobalContext.GetModel<IGameState>().User);
            widget.SetData(rewardData);
            widget.Show(OnWidgetShown);
        }

        [ExposeToEditor("Hide widget")]
        private void HideWidget()
        {
            widget.Hide(OnWidgetHidden);
        }

        private void OnWidgetHidden()
        {
            Debug.Log("WIDGET HIDDEN!");
        }

        private void OnWidgetShown()
        {
            Debug.Log("WIDGET SHOWN!");
        }
        
        /// <inheritdoc />
        public void OnPointerDown(PointerEventData eventData)
        {
            // Needs a Unity EventSystem that delivers pointer events to this object; each press
            // forwards exactly one click.
            widget.OnClicked();
        }
    }
}
