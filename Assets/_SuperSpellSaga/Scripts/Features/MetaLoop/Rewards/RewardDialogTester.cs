/*
 * Editor-invoked test actions that open the rewards dialog with either made-up or server-provided
 * reward data. Each action builds a RewardsDialogContext, attaches an intro chosen by
 * CreateIntroSetup from the inspector settings, sets the reward promise and dispatches
 * OpenDialogSignal for RewardsDialog. GetRewardFromServer and ShowWithPredefined hand over
 * promises that are already resolved. ShowDialog instead stores a pending promise in
 * rewardPromise, and ReceiveRewards or FailReceive later settle it, so ShowDialog has to run
 * before those two can affect an open dialog.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.RewardIntros;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Debugging;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Packages.Syrarel.Runtime.Attributes;
using RSG;
using System;
using System.Collections.Generic;
using UnityEngine;
using GameUtilities.Communication;
using Registries = GameUtilities.Communication.Registries;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards
{
    public class RewardDialogTester : MonoBehaviour
    {
        /// <summary>
        /// Inspector values for the quest intro: how many support heroes to list and whether the ad
        /// bonus is shown.
        /// </summary>
        [Serializable]
        public class Quest
        {
            public int SupportHeroes;
            public bool HasAdBonus;
        }

        /// <summary>
        /// Inspector values that become a SeasonResult and game event for the season-end intro.
        /// </summary>
        [Serializable]
        public class Season
        {
            public int PlayerRank;
            public int PlayerScore;
            public int Month;
            public float TopX;
            public RewardDefinition SeasonReward;
            public bool IsOutdatedSeason;
        }

        /// <summary>
        /// Serves shop package definitions from a batch, optionally stepping to the next one on
        /// every read.
        /// </summary>
        [Serializable]
        public class Shop
        {
            [SerializeField]
            private int index;
            [SerializeField]
            private bool autoIncrement = true;
            [SerializeField]
            private ShopPackageDefinition[] shopPackageBatch;

            /// <summary>
            /// Reading this property changes state. The index wraps to 0 once it passes the end, an
            /// empty batch yields null, and otherwise the current entry is returned before the
            /// index advances. Example: with 3 entries and index 2, a read returns entry 2 and sets
            /// index to 3, and the next read wraps to 0 and returns entry 0.
            /// </summary>
            public ShopPackageDefinition ShopPackage
            {
                get
                {
                    if (index >= shopPackageBatch.Length)
                        index = 0;

                    if (shopPackageBatch.Length == 0)
                        return null;

                    ShopPackageDefinition currentPackage = shopPackageBatch[index];

                    // With autoIncrement off the index stays put, so every read returns the same
                    // package.
                    index += autoIncrement ? 1 : 0;

                    return currentPackage;
                }
            }
        }

        /// <summary>
        /// The condition type in this config selects the intro in CreateIntroSetup, and the config
        /// also drives the dummy rewards built by DummyRewardCreator.
        /// </summary>
        [SerializeField] DummyRewardCreator.RewardConfig config;
        [SerializeField] RewardIntro customIntro;

        public RewardDefinition RewardDefinition;
        public bool SkipIntro;
        public Quest quest;
        public Season season;
        public Shop shop;
        /// <summary>
        /// Only ShowDialog assigns this. Each call replaces the previous promise.
        /// </summary>
        private Promise<Reward> rewardPromise;

        /// <summary>
        /// Resolves the promise straight after opening, so the dialog gets its reward almost at
        /// once.
        /// </summary>
        [ExposeToEditor("Show and receive")]
        public void ShowAndReceive()
        {
            ShowDialog();
            ReceiveRewards();
        }

        [ExposeToEditor("Get reward from server")]
        public void GetRewardFromServer()
        {
            if (RewardDefinition == null)
            {
                Debug.LogWarning("No reward definition assigned!");
                return;
            }

            int rewardId = (int)RewardDefinition.Id;
            // The handle is registered before the request is sent and is passed to
            // HandleBackendReward when the result arrives.
            UserUpdateHandle handle = BackendResponseHandler.RegisterUserUpdate();

            // Only the success path is handled here, and the dialog opens only once the backend
            // answers.
            CheatBackendRequest.SendRequest<BackendRewardResult>("getReward", rewardId).Then(
                rewardResult =>
                {
                    Reward reward = BackendResponseHandler.HandleBackendReward(
                        handle, config.ConditionType, rewardResult);

                    RewardsDialogContext context = new RewardsDialogContext();

                    context.PresentationFinishedCallback += () =>
                    {
                        Debug.Log("PResentation finished");
                    };

                    context.IntroSetup = CreateIntroSetup();
                    // The reward is already known at this point, so the dialog receives a promise
                    // that is already resolved.
                    context.RewardPromise = Promise<Reward>.Resolved(reward);

                    Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(context);
                });
        }

        [ExposeToEditor("Show with predefined")]
        public void ShowWithPredefined()
        {
            RewardsDialogContext context = new RewardsDialogContext();

            context.IntroSetup = CreateIntroSetup();

            context.PresentationFinishedCallback += () =>
            {
                Debug.Log("PResentation finished");
            };

            // A dummy reward is built from the config and the current user, with no backend call.
            context.RewardPromise = Promise<Reward>.Resolved(
                DummyRewardCreator.Create(config, Registries.impl.GlobalContext.GetModel<IGameState>().User));

            Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(context);
        }

        [ExposeToEditor("Show dialog")]
        public void ShowDialog()
        {
            RewardsDialogContext context = new RewardsDialogContext();

            context.PresentationFinishedCallback += () =>
            {
                Debug.Log("PResentation finished");
            };

            context.IntroSetup = CreateIntroSetup();

            // A fresh, unresolved promise keeps the dialog waiting until ReceiveRewards resolves
            // it or FailReceive rejects it.
            rewardPromise = new Promise<Reward>();
            context.RewardPromise = rewardPromise;
            Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(context);
        }

        private IRewardIntroSetup CreateIntroSetup()
        {
            // SkipIntro takes priority over every other setting, and a null setup means the dialog
            // gets no intro.
            if (this.SkipIntro)
                return null;

            // Without a custom intro, no condition type is considered and the method falls through
            // to return null.
            if (customIntro != null)
                switch (config.ConditionType)
                {
                    case EConditionType.QUEST:
                        List<Hero> supportHeroes = new List<Hero>();

                        // Fills the support list with the active hero repeated SupportHeroes
                        // times. For example, 2 gives two entries of the same hero, and 0 or less
                        // leaves the list empty.
                        for (int i = 0; i < quest.SupportHeroes; i++)
                            supportHeroes.Add(Registries.impl.GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero);

                        return new QuestIntroSetup(
                            Registries.impl.GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero,
                            quest.HasAdBonus,
                            supportHeroes)
                        { CustomIntro = customIntro };

                    case EConditionType.SEASON_END_REWARD:
                        SeasonResult seasonResult = new SeasonResult();
                        seasonResult.Rank = season.PlayerRank;
                        seasonResult.Score = season.PlayerScore;
                        seasonResult.TopPlayerName = "Robin";
                        seasonResult.SeasonId = "Dummy";
                        seasonResult.TopXPercent = season.TopX;

                        // For an outdated season a null result is passed in place of the built
                        // one, while the reward and the ended event are still supplied.
                        return new SeasonRewardIntroSetup(season.IsOutdatedSeason ? null : seasonResult, season.SeasonReward,
                        new GameEvent("test", "endgame", EventStatus.Ended, season.Month))
                        { CustomIntro = customIntro };

                    case EConditionType.SHOP:
                        // Each intro built for SHOP advances the shop batch when autoIncrement is
                        // on, so successive openings can show different packages.
                        ShopPackageDefinition shopPackageDefinition = this.shop.ShopPackage;
                        ShopPackage shopPackage = new ShopPackage(
                            new IdTypeContext(shopPackageDefinition.Type, (int)shopPackageDefinition.Id),
                            shopPackageDefinition.Cost,
                            shopPackageDefinition.Description,
                            shopPackageDefinition.Context,
                            new ShopPackageState(null, null, null, null, false, null));

                        return new ShopPackageRewardIntroSetup(shopPackage, customIntro);

                    // Any other condition type gets a generic setup keyed by that type.
                    default:
                        return new RewardIntroSetup(config.ConditionType) { CustomIntro = customIntro };
                }
            return null;
        }

        [ExposeToEditor("Receive Rewards")]
        private void ReceiveRewards()
        {
            // Does nothing unless ShowDialog has created a pending promise.
            if (rewardPromise != null)
            {
                User user = Registries.impl.GlobalContext.GetModel<IGameState>().User;
                rewardPromise.Resolve(DummyRewardCreator.Create(config, user));
            }
        }

        [ExposeToEditor("Fail Rewards Received")]
        private void FailReceive()
        {
            // Rejects the pending promise if there is one. Otherwise it opens a new dialog with an
            // already-rejected promise, so the failure presentation can still be triggered.
            if (rewardPromise != null)
            {
                rewardPromise.Reject(new Exception("Forced failure!"));
            }
            else
            {
                RewardsDialogContext context = new RewardsDialogContext();

                context.PresentationFinishedCallback += () =>
                {
                    Debug.Log("PResentation finished");
                };

                context.RewardPromise = Promise<Reward>.Rejected(new Exception("Immediate Forced failure!"));
                Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(context);
            }
        }
    }
}
