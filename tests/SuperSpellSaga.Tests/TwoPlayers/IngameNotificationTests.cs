/*
 * Shows that a friend's challenge coming through the chat relay raises an in-game notification in
 * A's menu, and that its dismiss button hides it. Both players log in through the backend and add
 * each other. A's game chat connects to a relay started by PhotonRelay.Listen, while B is a raw
 * TCP client writing one JSON operation per line to that relay. Visibility is judged from the
 * notification's Animator state, not from whether its object is active.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.TwoPlayers
{
    /// <summary>
    /// The menu's in-game notifications (the Menu scene's IngameNotificationController, from the data), with A the
    /// local player and B a second player's process as the Photon relay sees its lines.
    /// </summary>
    [Collection("GlobalContext")]
    public class IngameNotificationTests
    {
        /// <summary>
        /// Hierarchy path of the notification widget, with a trailing slash so child names can be
        /// appended.
        /// </summary>
        private const string Notification = "DialogController/IngameNotifications/container/IngameNotification(Clone)/";

        [Fact]
        public void BsChallengeShowsANotificationOnAWhichItsDismissButtonCloses()
        {
            using (PlayerRun run = PlayerRun.Returning("player-a"))
            using (TcpClient b = new TcpClient())
            {
                BackendClient client = new BackendClient(run.Backend.Endpoint, run.ApiKey, run.AesKey);
                string aTag = (string)client.Send("user/login", null, new JObject { ["valueOne"] = "player-a" })["user"]["tag"];
                string bTag = (string)client.Send("user/login", null, new JObject { ["valueOne"] = "player-b" })["user"]["tag"];
                // Each player adds the other, with "undefined" as the token, so the two are
                // friends before the menu loads.
                client.Send("social/addfriend", "player-a", new JObject { ["targetUserTag"] = bTag, ["targetUserToken"] = "undefined" });
                client.Send("social/addfriend", "player-b", new JObject { ["targetUserTag"] = aTag, ["targetUserToken"] = "undefined" });
                // The text after the last colon of the returned address is used as the port that B
                // connects to on the loopback address.
                string relay = PhotonRelay.Listen();
                try
                {
                    b.Connect("127.0.0.1", int.Parse(relay.Substring(relay.LastIndexOf(':') + 1)));
                    // UTF-8 without a byte-order mark and flushed after every write, so each line
                    // reaches the relay as soon as it is written.
                    StreamWriter toRelay = new StreamWriter(b.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
                    // The stored tutorial level index is set to the largest int before the menu
                    // loads.
                    ObscuredPrefs.SetInt("tutorial_level_index", int.MaxValue);
                    run.ToTheMenu();
                    // B's lines are sent only once A's chat client is connected and ready.
                    Frames.RunUntil(() => GlobalContext.GetModel<IChatModel>().ChatClient.IsConnectedAndReady(), "A's chat did not connect.");

                    // B online in the menu, then challenging A (its status: looking for a friendly fight with A).
                    foreach (JObject line in new[]
                    {
                        new JObject { ["op"] = "chatConnect", ["user"] = bTag },
                        new JObject { ["op"] = "setStatus", ["status"] = (int)EPlayerStatus.MENU, ["message"] = null },
                        new JObject { ["op"] = "addFriend", ["friend"] = aTag },
                        new JObject { ["op"] = "setStatus", ["status"] = (int)EPlayerStatus.LOOKING_FOR_FRIENDLYFIGHT, ["message"] = aTag },
                    })
                    {
                        // One compact JSON object per line. In order, B connects as its tag, goes
                        // online in the menu, adds A, and sets its status to looking for a
                        // friendly fight, with A's tag as the status message.
                        toRelay.WriteLine(line.ToString(Formatting.None));
                    }

                    // The challenge's notification shows on A, its texts from the challenge, until its dismiss button.
                    Frames.RunUntil(() => Shows(), "No notification shows on A.");
                    Assert.Equal("label_notification_challenge", Frames.Shown(Notification + "titleText"));
                    // The message key is followed by an opening parenthesis, so its arguments come
                    // from the challenge.
                    Assert.StartsWith("label_notification_challenge_message(", Frames.Shown(Notification + "messageText"));
                    Frames.Tap(Notification + "dismissButton");
                    Frames.RunUntil(() => !Shows(), "The notification did not close.");
                }
                finally
                {
                    // The relay is stopped in finally, so it stops even when an assertion fails.
                    PhotonRelay.Stop();
                }
            }
        }

        /// <summary>Whether a notification shows: its widget out of its animator's hidden state.</summary>
        private static bool Shows()
        {
            // The path without its trailing slash; a missing or inactive widget counts as not
            // showing.
            GameObject widget = Taps.Find(Notification.TrimEnd('/'));
            Animator animator = widget == null || !widget.activeInHierarchy ? null : widget.GetComponent<IngameNotification>().GetComponentInChildren<Animator>();
            // Showing means that layer 0's current state is anything but the one named hidden, so
            // a widget that is still active but in its hidden state counts as closed.
            return animator != null && animator.GetCurrentAnimatorStateInfo(0).shortNameHash != Animator.StringToHash("hidden");
        }
    }
}
