/*
 * Context-menu tool that fakes a match result for the local user and drives the match result
 * dialog with it. DebugIt rewrites every hero's Elo and highest rank, and puts the active hero
 * into PreviousState. It then opens MatchResultDialog, switches the user to NewState, and
 * dispatches the reward and user-updated signals, so the result flow sees a before and an after.
 * OnFinished reloads the active scene once the result has been shown.
 */
using System;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using static Assets._SuperSpellSaga.Scripts.Constants.Scenes;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MapSpecific;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Quests;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.ShopSystem;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Popups;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Debugging;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class MatchResultDialogDebugger : MonoBehaviour
    {
        /// <summary>
        /// The result and game mode are passed straight into the dialog context.
        /// </summary>
        [SerializeField] private EMatchResults result;
        [SerializeField] private AGameModeDefinition gameMode;
        /// <summary>
        /// These hold the hero and user values before and after the fake match; ApplyState writes
        /// one of them into the live models.
        /// </summary>
        [SerializeField] private StateData PreviousState;
        [SerializeField] private StateData NewState;

        /// <summary>
        /// Picks the match category whose minimum Elo every hero receives in DebugIt.
        /// </summary>
        [Range(1, 50)] public int HighestHeroRank;
        [Range(1, 50)] public int HighestReachedRank;

        public bool NewMaxHeroRank;
        public int SoftCurrency;
        public int HardCurrency;
        /// <summary>
        /// Copied to the MatchReward as the team bonus used up by the match.
        /// </summary>
        public float ConsumedTeamBonus;

        /// <summary>
        /// Only when this is set are OpponentRewardDef and OpponentReward turned into an opponent
        /// reward.
        /// </summary>
        public bool HasOpponentReward;
        public RewardDefinition OpponentRewardDef;
        public DummyRewardCreator.RewardConfig OpponentReward;

        [ContextMenu("Debug it")]
        public void DebugIt()
        {
            // Any open dialogs are closed before the result dialog is opened.
            GlobalContext.GetSignal<CloseAllDialogsSignal>().Dispatch();

            User user = GlobalContext.GetModel<IGameState>().User;
            MatchCategoryDefinition rankDef = GlobalContext.GetModel<GameDatabaseModel>().Database.MatchCategoryDatabase.GetMatchCategoryByRank(HighestHeroRank);

            // Every hero gets the minimum Elo of the HighestHeroRank category and the inspector's
            // HighestReachedRank; the active hero is then overwritten by ApplyState.
            for (var index = 0; index < user.HeroStorage.GetHeroes().Count; index++)
            {
                Hero h = user.HeroStorage.GetHeroes()[index];
                h.Elo = rankDef.MinElo;
                h.HighestReachedRank = HighestReachedRank;
            }

            // The previous state must be in place before the dialog opens, because the dialog
            // context is handed the live active hero.
            ApplyState(PreviousState, user.HeroStorage.ActiveHero);

            MatchResultDialogContext context = new MatchResultDialogContext();
            context.MatchResult = result;
            context.GameMode = gameMode;
            context.Hero = user.HeroStorage.ActiveHero;
            context.ResultShownCallback = OnFinished;

            // True when the key count drops, for example 3 keys before and 0 after. It then marks
            // every currency and stage point reward as an extended match reward.
            bool excedentChest = NewState.Keys < PreviousState.Keys;


            // Both profile snapshots are taken from the same user, so their team bonus and stage
            // points are overwritten from the two states, with team bonus raised to at least 1.
            var reward = new Reward(-1, EConditionType.MATCH_REWARD, new PlayerProfileSnapshot(user), new PlayerProfileSnapshot(user), new RewardDetail[0]);
            reward.PreviousProfileState.TeamBonus = Mathf.Max(PreviousState.TeamBonus, 1);
            reward.NewProfileState.TeamBonus = Mathf.Max(NewState.TeamBonus, 1);
            reward.PreviousProfileState.WorldState.StagePoints = PreviousState.StagePoints;
            reward.NewProfileState.WorldState.StagePoints = NewState.StagePoints;

            // Currency rewards are added only for positive amounts, while stage points are always
            // added.
            if (SoftCurrency > 0)
            {
                reward.Rewards.Add(new SimpleValueReward()
                                   {
                                       RewardType = ERewardType.SOFT_CURRENCY,
                                       WasExtendedMatchReward = excedentChest,
                                       Value = SoftCurrency
                                   });
            }

            if (HardCurrency > 0)
            {
                reward.Rewards.Add(new SimpleValueReward()
                                   {
                                       RewardType = ERewardType.HARD_CURRENCY,
                                       WasExtendedMatchReward = excedentChest,
                                       Value = HardCurrency
                                   });
            }

            // The stage point reward is the previous rank times the previous team bonus, rounded:
            // rank 4 with bonus 1.5 gives 6.
            int stagePoints = Mathf.RoundToInt(PreviousState.Rank * PreviousState.TeamBonus);

            reward.Rewards.Add(new SimpleValueReward()
                               {
                                   RewardType = ERewardType.STAGE_POINTS,
                                   WasExtendedMatchReward = excedentChest,
                                   Value = stagePoints
                               });

            // The dialog opens while the user still holds the previous state, and the new state is
            // applied before the reward signal, so the result flow can compare the two.
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<MatchResultDialog>(context);
            ApplyState(NewState, user.HeroStorage.ActiveHero);

            MatchReward matchReward = new MatchReward();
            matchReward.Reward = reward;
            matchReward.ConsumedTeamBonus = ConsumedTeamBonus;
            matchReward.NewHighestRankReached = NewMaxHeroRank;

            if (HasOpponentReward)
            {
                matchReward.OpponentRewardDefinitionId = (int)OpponentRewardDef.Id;
                // The opponent reward is built from the inspector config for the current user.
                matchReward.OpponentReward = DummyRewardCreator.Create(OpponentReward, user);
            }

            GlobalContext.GetSignal<MatchRewardReceivedSignal>().Dispatch(matchReward);
            GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(user);
        }

        /// <summary>
        /// Used as the dialog's result-shown callback: it reloads the active scene behind a curtain
        /// with synchronous loading.
        /// </summary>
        private void OnFinished()
        {
            Debug.Log("Finished.");
            GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(new LoadSceneVO(new SceneEntry(SceneManager.GetActiveScene().name))
                                                                {
                                                                    ShowCurtain = true,
                                                                    AsyncLoading = false
                                                                });
        }

        /// <summary>
        /// Writes one StateData into the user and the hero. Team bonus goes unclamped into the
        /// victory point multiplier, and Elo is set to the minimum of the match category for the
        /// state's rank.
        /// </summary>
        private void ApplyState(StateData state, Hero hero)
        {
            User user = GlobalContext.GetModel<IGameState>().User;
            user.VictoryPointMultiplier.Value = state.TeamBonus;
            hero.Keys = state.Keys;
            user.StagePoints = state.StagePoints;

            MatchCategoryDefinition progressionDef = GlobalContext.GetModel<GameDatabaseModel>().Database.MatchCategoryDatabase.GetMatchCategoryByRank(state.Rank);

            hero.Elo = progressionDef.MinElo;
            hero.HighestReachedRank = state.HighestReachedRank;
        }

        /// <summary>
        /// Inspector values for one side of the fake match. Rank only selects the Elo; the other
        /// fields are copied as they are.
        /// </summary>
        [Serializable]
        private class StateData
        {
            public int Keys;
            [Range(1, 50)] public int Rank;
            [Range(1, 50)] public int HighestReachedRank;
            public float TeamBonus;
            public int StagePoints;
        }
    }
}
