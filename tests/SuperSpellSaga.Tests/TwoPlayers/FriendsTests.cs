/*
 * Tests the friend flow between the local player A and a second player B, who is a BackendClient
 * sending requests under player-b's id. A's invite link is taken from the log while A shares it,
 * and its tag and token are parsed. B uses them to send a friend request, which A completes by
 * adding B's tag through AddFriendSignal. Popups and profile dialogs are watched through
 * OpenDialogSignal, and removal runs through taps in the friends dialog. FriendTags reads B's
 * friend list from the backend after each step to show the backend's side.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.TwoPlayers
{
    /// <summary>
    /// Two players on one backend: the local player A, and B, whose part is the requests its game
    /// sends to the same backend.
    /// </summary>
    [Collection("GlobalContext")]
    public class FriendsTests
    {
        /// <summary>
        /// Path of the popup's button; the test taps it to close result popups and to confirm a
        /// removal.
        /// </summary>
        private const string Popup = "DialogController/PopupDialog(Clone)/buttonContainer/buttonPrefab(Clone)/button";

        [Fact]
        public void BOpensTheInviteLinkOfAWhoAddsBBackThenBothAreFriendsUntilARemovesB()
        {
            using (PlayerRun run = PlayerRun.Returning("player-a"))
            {
                BackendClient b = new BackendClient(run.Backend.Endpoint, run.ApiKey, run.AesKey);
                string bTag = (string)b.Send("user/login", null, new JObject { ["valueOne"] = "player-b" })["user"]["tag"];
                run.ToTheMenu();
                Frames.RunUntil(() => UnityEngine.Object.FindObjectOfType<MainDialog>()?.IsForeground == true, "The menu did not show.");
                User a = GlobalContext.GetModel<IGameState>().User;
                var shared = new List<string>();
                var popups = new List<string>();
                string profileShown = null;
                // Every log message is collected while sharing, and the handler is removed right
                // after so that later messages are not kept.
                Application.LogCallback onLog = (message, stack, type) => shared.Add(message);
                Application.logMessageReceived += onLog;
                GlobalContext.GetSignal<OpenDialogSignal>().AddListener(vo =>
                {
                    // Records each popup's localized message and the tag of any profile dialog
                    // opened, for the checks that follow.
                    if (vo.Context is PopUpDialogContext popup) popups.Add(popup.MessageText.Localize());
                    if (vo.Context is PlayerProfileDialogContext profile) profileShown = profile.Profile.PublicProfile.Tag;
                });

                // A's invite link, as the share stand-in logs it, opened on B's device: a friend request.
                GlobalContext.GetService<SharingService>().ShareFriendInvitation();
                Application.logMessageReceived -= onLog;
                string link = shared.Find(line => line.StartsWith("[NativeShare]"));
                Query invite = new Query(new Uri(link.Substring(link.IndexOf("https://"))));
                Assert.Equal(a.PlayerTag, invite.GetParameter("tag"));
                // With a wrong token the request ends in an InvalidOperationException. The right
                // token is accepted but leaves only a pending request, so B still lists no
                // friends.
                Assert.Throws<InvalidOperationException>(() => AddFriend(b, invite.GetParameter("tag"), "not A's token"));
                AddFriend(b, invite.GetParameter("tag"), invite.GetParameter("token"));
                Assert.Empty(FriendTags(b));

                // A types B's tag in the add-friend dialog (which sends no token): the request is accepted.
                GlobalContext.GetSignal<AddFriendSignal>().Dispatch(bTag, "undefined");
                Frames.RunUntil(() => a.GetFriend(bTag) != null, "B is not in A's friend list.");
                // The newest popup carries the add-friend success key.
                Assert.Contains("label_success_addFriend", popups[popups.Count - 1]);
                Frames.Tap(Popup);
                // Once A has added B, the friendship shows from B's side too.
                Assert.Equal(new[] { a.PlayerTag }, FriendTags(b));
                Assert.Equal(a.PlayerTag, (string)b.Send("social/getpublicprofile", "player-b", new JObject { ["value"] = a.PlayerTag })["publicProfile"]["tag"]);

                // A tag nobody has.
                GlobalContext.GetSignal<AddFriendSignal>().Dispatch("NOSUCHTAG", "undefined");
                Frames.RunUntil(() => popups[popups.Count - 1].Contains("label_failed_addFriend"), "No error for a tag nobody has.");
                Frames.Tap(Popup);

                // B's cell in A's friends dialog: its profile, then its remove button and the popup's remove.
                const string Cell = "DialogController/FriendsDialog(Clone)/friendList/widget/layout[1]/FriendCell(Clone)/";
                // A tab button in the tab bar, then the social tab's friends button, open A's
                // friends dialog, where B's cell is found under the Cell path.
                Frames.Tap("DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)[3]");
                Frames.Tap("DialogController/MainDialog(Clone)/tabView/content/SocialTab(Clone)/friendsButton");
                Frames.Tap(Cell + "profileButton");
                Frames.RunUntil(() => profileShown == bTag, "B's profile did not open.");
                // Back closes the profile before the remove button is tapped; the popup's button
                // confirms the removal, after which neither side lists the other.
                GlobalContext.GetSignal<BackButtonPressedSignal>().Dispatch();
                Frames.Tap(Cell + "removeButton");
                Frames.Tap(Popup);
                Frames.RunUntil(() => a.GetFriend(bTag) == null, "B is still A's friend.");
                Assert.Empty(FriendTags(b));
            }
        }

        private static void AddFriend(BackendClient player, string tag, string token)
        {
            // Always sent under player-b's id, whichever client is passed.
            player.Send("social/addfriend", "player-b", new JObject { ["targetUserTag"] = tag, ["targetUserToken"] = token });
        }

        private static List<string> FriendTags(BackendClient player)
        {
            var tags = new List<string>();
            // Collects each friend's tag from B's friend list; an empty list gives an empty
            // result.
            foreach (JToken friend in player.Send("social/getfriendlist", "player-b", new JObject())["friendList"])
            {
                tags.Add((string)friend["tag"]);
            }
            return tags;
        }
    }
}
