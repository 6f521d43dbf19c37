/*
 * Editor-exposed cheat tools for the player stats that drive achievements. The three serialized
 * fields choose a stat type and the counter and collected-reward values to write. A change can be
 * applied only to the local user model, or sent to the backend as a cheat request whose returned
 * user is merged into the local model. Every path that changes the user ends by dispatching
 * UserUpdatedSignal so that listeners refresh.
 */
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Debugging;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;
using ExposeToEditorAttribute = Packages.Syrarel.Runtime.Attributes.ExposeToEditorAttribute;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Network.Data;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{
    public class AchievementDebugger : BaseDebugger
    {
        [SerializeField]
        private EPlayerStatTypes statType;
        [SerializeField]
        private int counter;
        [SerializeField]
        private int collectedRewards;

        [ExposeToEditor("Block type")]
        public void BlockType()
        {
            GlobalContext.GetService<GlobalAchievementService>().BlockAchievementType(this.statType, this);
        }

        [ExposeToEditor("Unblock type")]
        public void UnblockType()
        {
            GlobalContext.GetService<GlobalAchievementService>().UnblockAchievementType(this.statType, this);
        }

        [ExposeToEditor("Set locally")]
        public void SetLocally()
        {
            // This is a local-only change: the stat is updated in memory and broadcast, but
            // nothing is sent to the server.
            var user = GlobalContext.GetModel<IGameState>().User;
            user.PublicProfile.GetStat(this.statType).Update(this.counter, this.collectedRewards);
            GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(user);
        }

        [ExposeToEditor("Set all on server")]
        public void SetAllOnServer()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            // Reuses SetServer by overwriting statType for each stat, so every stat gets the same
            // counter and collectedRewards values. After the loop, statType is left at the last
            // stat's type. Each request reads statType at send time, so the pending callbacks do
            // not depend on later overwrites.
            foreach (PlayerStat stat in user.PublicProfile.Stats)
            {
                this.statType = stat.Type;
                this.SetServer();
            }
        }

        [ExposeToEditor("Set server")]
        public void SetServer()
        {
            // Sends the enum name as the stat identifier. The server's user is copied into the
            // local model, signalled and confirmed with a toast only in the success callback.
            CheatBackendRequest.SendRequest<BackendUser>("increasePlayerStat", this.statType.ToString(), this.counter, this.collectedRewards)
                               .Then(user =>
                               {
                                   var gameUser = GlobalContext.GetModel<IGameState>().User;
                                   NetworkParser.UpdateUser(gameUser, user);
                                   GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(gameUser);

                                   var toastVO = new ToastVO(new FixedLocalizedText("Stat cheated!"));
                                   GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toastVO);
                               });
        }
    }
}
