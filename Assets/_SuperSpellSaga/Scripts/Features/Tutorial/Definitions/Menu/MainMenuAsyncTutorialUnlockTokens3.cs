/*
 * Gates an asynchronous unlock-token tutorial on which other tutorials appear in the user's
 * asynchronous tutorial progress. It is ready once the spell-tree tutorial is recorded, unlock
 * tokens are not LOCKED and the shop has at least one collectable idle reward. Once the
 * reward-dialog tutorial is recorded, it stops being ready and becomes skippable instead. While it
 * runs, the allowed tabs are Shop, Map and HeroSelection.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Spell;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/Unlock Token 3")]
    public class MainMenuAsyncTutorialUnlockTokens3 : AMainMenuAsyncTutorial
    {
        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))] private string uiPanelPrefab;

        /// <summary>
        /// Each definition is matched by casting its Id to int and searching
        /// AsynchronousTutorialProgress. An unassigned definition reads as not completed.
        /// </summary>
        [SerializeField] private ADefinition unlockTokenRewardDialogTutorial;
        [SerializeField] private ADefinition unlockTokenRewardSpellTreeTutorial;

        public override bool IsReadyToStart()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            if (user == null)
            {
                return false;
            }

            var featureService = GlobalContext.GetService<FeatureService>();
            if (featureService.GetFeatureStatus(EFeatures.UNLOCK_TOKENS) == EFeatureStatus.LOCKED)
            {
                return false;
            }

            // An unassigned spell-tree definition therefore keeps this tutorial from ever
            // starting.
            if (!this.WasSpellTreeDialogTutorialCompleted())
            {
                return false;
            }

            var shopService = GlobalContext.GetService<ShopUIService>();

            if (shopService.GetCollectableIdleRewardCount() == 0)
            {
                return false;
            }

            // Once the reward-dialog tutorial is recorded, this returns false while CanBeSkipped
            // returns true, so the two checks never allow start and skip at the same time.
            if (this.WasBurnRewardDialogTutorialCompleted())
            {
                return false;
            }

            return true;
        }

        private bool WasBurnRewardDialogTutorialCompleted()
        {
            if (this.unlockTokenRewardDialogTutorial == null)
            {
                return false;
            }

            var user = GlobalContext.GetModel<IGameState>().User;

            return user.AsynchronousTutorialProgress.Contains((int)this.unlockTokenRewardDialogTutorial.Id);
        }

        private bool WasSpellTreeDialogTutorialCompleted()
        {
            if (this.unlockTokenRewardSpellTreeTutorial == null)
            {
                return false;
            }

            var user = GlobalContext.GetModel<IGameState>().User;
            return user.AsynchronousTutorialProgress.Contains((int)this.unlockTokenRewardSpellTreeTutorial.Id);
        }

        protected override EMainDialogTabs[] GetAllowedTabs()
        {
            // Returns a new array on each call, listing the tabs this tutorial permits.
            return new[] { EMainDialogTabs.Shop, EMainDialogTabs.Map, EMainDialogTabs.HeroSelection };
        }

        public override bool CanBeSkipped()
        {
            if(this.WasBurnRewardDialogTutorialCompleted())
            {
                return true;
            }

            return false;
        }
    }
}
