/*
 * Extends the two-player intro with visuals for a reward tied to the opponent. Setup asks
 * RewardHelper for the opponent reward, loads the reward's vs-visuals asset and instantiates it
 * under the reward container, then hides the reward group. Event_ShowOpponentReward activates the
 * instantiated visuals when they exist.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.UI.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro
{
    public class PvPMatchIntroView : BasePvPMatchIntroView
    {
        [SerializeField]
        private CanvasGroup opponentRewardGroup;
        [SerializeField]
        private Transform opponentRewardContainer;

        private GameObject opponentRewardVisuals;

        public override void Setup()
        {
            base.Setup();

            // Both profiles are read again from the player service after base.Setup has filled the
            // panels.
            var player = GlobalContext.GetService<PlayerService>().GetLocalPlayer().PlayerProfile;
            var opponent = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer().PlayerProfile;

            var visuals = GetOpponentRewardVisuals(player, opponent);
            // With no reward the field stays null, which Event_ShowOpponentReward checks for.
            opponentRewardVisuals = visuals != null ? Instantiate(visuals, opponentRewardContainer).gameObject : null;
            // The reward group is hidden at setup whether or not visuals were created.
            opponentRewardGroup.SetVisible(false);
        }

        private Transform GetOpponentRewardVisuals(SpellSystem.EffectSystem.VOs.IPlayerProfile player, SpellSystem.EffectSystem.VOs.IPlayerProfile opponent)
        {
            var rewardDefinition = RewardHelper.GetOpponentReward(player, opponent);
            if (rewardDefinition != null)
            {
                // The reward's VsVisualsPath is loaded as a Transform prefab; Setup then
                // instantiates it.
                var rewardTransform = GlobalContext.GetService<AssetLoadingService>().LoadAsset<Transform>(rewardDefinition.VsVisualsPath);
                return rewardTransform;
            }
            return null;
        }

        private void Event_ShowOpponentReward()
        {
            if (opponentRewardVisuals != null)
            {
                opponentRewardVisuals.SetActive(true);
            }
        }
    }
}
