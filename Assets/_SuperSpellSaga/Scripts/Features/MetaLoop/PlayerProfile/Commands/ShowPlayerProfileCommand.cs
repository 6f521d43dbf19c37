/*
 * Opens the profile dialog for a player tag on a given tab. A null or empty tag shows a
 * loading-failed toast instead. If the tag is the local user's, the profile is built locally from
 * the user's public profile, score and ClanService clan info, with no network call. Any other tag
 * needs reachability through NetworkService. If reachable, the public profile is requested from
 * the backend. Success opens the dialog, and failure shows the same toast as an empty tag.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Notifications.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Notifications.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Commands;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Widgets.Friends;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Helpers;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Notifications;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Scenegraph.api;
using Galbezo.Scripts.Scenegraph.impl;
using Galbezo.Scripts.UIFramework.Base.Components.Screens.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Commands
{
    public class ShowPlayerProfileCommand : ICommand<string, EPlayerProfileTabs>
    {
        /// <inheritdoc />
        public void Execute(string playerTag, EPlayerProfileTabs tab)
        {
            if (string.IsNullOrEmpty(playerTag))
            {
                ToastVO toastVo = new ToastVO(new LocalizedText("label_loadingFailed_publicProfile"));
                GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toastVo);
                return;
            }

            User user = GlobalContext.GetModel<IGameState>().User;

            // String == is an ordinal, case-sensitive comparison, so the local path is taken only
            // on an exact tag match.
            if (user.PlayerTag == playerTag)
            {
                PlayerClanInfo localClanInfo = GlobalContext.GetService<ClanService>().GetPlayerClanInfo();
                PublicPlayerProfile profile = new PublicPlayerProfile(user.PublicProfile, user.Score, localClanInfo);
                OpenDialog(profile, tab);
                return;
            }

            NetworkService networkService = GlobalContext.GetService<NetworkService>();
            // When the check reports no connection, the command ends here with neither a dialog
            // nor a toast.
            if (networkService.InternetReachable(true, false))
            {
                GetPublicProfileBackendRequest.SendRequest(playerTag).Then(profile =>
                {
                    OpenDialog(profile, tab);
                }).Catch(exception =>
                {
                    // A backend failure uses the same toast text as the empty-tag case.
                    ToastVO toastVo = new ToastVO(new LocalizedText("label_loadingFailed_publicProfile"));
                    GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toastVo);
                });
            }
        }

        private void OpenDialog(PublicPlayerProfile profile, EPlayerProfileTabs tab)
        {
            // The tab goes into the context so the dialog opens on the requested tab. The local
            // path and the backend path both end here.
            PlayerProfileDialogContext dialogContext = new PlayerProfileDialogContext(profile) {Tab = tab};
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PlayerProfileDialog>(dialogContext);
        }
    }
}
