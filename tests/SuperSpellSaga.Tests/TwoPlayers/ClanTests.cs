/*
 * Plays two-player clan stories against a single backend. The local game acts through ClanService
 * and UI taps, while the other player is a BackendClient sending requests under its own account
 * id. Accounts are edited directly in the backend store before the menu loads, which unlocks clans
 * and supplies spell points. After the remote player changes anything, Refreshed makes the update
 * service fetch the player's clan every frame until the local model shows the change. The
 * backend's own view is read back through clan/get in MemberOf, LevelOf and RequestOf.
 */
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SuperSpellSaga.Tests.TwoPlayers
{
    /// <summary>
    /// A clan of two on one backend: the local player, and the other one, whose part is the
    /// requests its game sends to the same backend.
    /// </summary>
    [Collection("GlobalContext")]
    public class ClanTests
    {
        [Fact]
        public void ACreatesAClanBFindsAndJoinsItAPromotesAndDemotesBBLeavesAndAsClanLogShowsIt()
        {
            using (PlayerRun run = PlayerRun.Returning("player-a", WithSpellPoints))
            {
                // B's client uses the run's backend endpoint and keys; its login under player-b
                // returns B's tag, which is later used to find B among the clan members.
                BackendClient b = new BackendClient(run.Backend.Endpoint, run.ApiKey, run.AesKey);
                string bTag = (string)b.Send("user/login", null, new JObject { ["valueOne"] = "player-b" })["user"]["tag"];
                JObject bAccount = run.Backend.Accounts.Find("player-b");
                // B's stored account is changed in place, so B also reaches the area where clans
                // unlock.
                InTheThirdArea(bAccount);
                run.ToTheMenu();
                ClanService clans = GlobalContext.GetService<ClanService>();
                // A creates the clan through the game and waits for it to finish before B
                // searches.
                Frames.Wait(clans.CreateHandler.CreateClan("Two of Us", new ClanModificationData(), false));

                // A lower-case part of the clan name is searched for, and exactly one clan must be
                // found; Single throws otherwise. Its tag is then used to join with an empty
                // token.
                JToken found = b.Send("clan/find", "player-b", new JObject { ["name"] = "two of" })["value"].Single();
                b.Send("clan/join", "player-b", new JObject { ["clanTag"] = found["tag"], ["token"] = "" });
                // member is taken once B appears in A's refreshed clan; its tag is later compared
                // with the promotion entry's target.
                ClanMember member = Refreshed(() => clans.GetMemberOfPlayerClan(bTag) != null).GetMemberOfPlayerClan(bTag);

                // B's level as the backend holds it goes from 0 to 1 on promotion and back to 0 on
                // demotion, read through B's own clan/get.
                Frames.Wait(clans.MemberLevelHandler.Promote(bTag, false).Then(() => 0));
                Assert.Equal(1, LevelOf(b, (string)found["tag"], bTag));
                Frames.Wait(clans.MemberLevelHandler.Demote(bTag, false, false).Then(() => 0));
                Assert.Equal(0, LevelOf(b, (string)found["tag"], bTag));

                // B asks for spell points; A gives from the request's cell in its clan log.
                JObject hero = (JObject)bAccount["heroList"][0];
                // The request names B's first hero and the definition id of its first spell slot.
                b.Send("clan/requestspellpoints", "player-b", new JObject { ["valueOne"] = hero["id"], ["valueTwo"] = hero["spellTree"]["spellSlotList"][0]["spellSlotDefinitionId"] });
                Refreshed(() => clans.GetMemberOfPlayerClan(bTag).SpellPointRequest != null);
                // The clan tab's log shows B's request cell, and its share button makes A give
                // points. Success is judged in the backend, by receivedSpellPoints on B's request
                // rising above 0.
                Frames.Tap("DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)[4]");
                Frames.Tap("DialogController/MainDialog(Clone)/tabView/content/ClanTab(Clone)/clanLogWidget/layout[1]/SpellSharing(Clone)/ShareVisuals/shareButton");
                Frames.RunUntil(() => (int)RequestOf(b, (string)found["tag"], bTag)["receivedSpellPoints"] > 0, "A's points did not reach B's request.");

                b.Send("clan/leave", "player-b", new JObject());
                // B's leave is waited for in A's model before the log is read, so the log is at
                // least that current.
                Refreshed(() => clans.GetMemberOfPlayerClan(bTag) == null);
                List<EventClanLogMessage> log = GlobalContext.GetService<ClanChatService>().ClanLog.Messages
                    .Select(message => message.Message).OfType<EventClanLogMessage>().ToList();
                // Only event messages are kept, and they must be exactly join, promotion and
                // demotion, in that order; the promotion entry names B.
                Assert.Equal(new[] { EClanLogEvents.Join, EClanLogEvents.Promotion, EClanLogEvents.Demotion }, log.Select(entry => entry.EventType));
                Assert.Equal(member.Tag, log[1].TargetUserTag);
            }
        }

        [Fact]
        public void BRequestsSpellPointsForASpellADonatesAndBsSpellPointsRise()
        {
            // Here the local player is B, and A is the BackendClient.
            using (PlayerRun run = PlayerRun.Returning("player-b", InTheThirdArea))
            {
                BackendClient a = new BackendClient(run.Backend.Endpoint, run.ApiKey, run.AesKey);
                a.Send("user/login", null, new JObject { ["valueOne"] = "player-a" });
                // A's spell slots get 10 points each directly in the backend store, so A has
                // points to share.
                foreach (JObject spell in run.Backend.Accounts.Find("player-a")["heroList"][0]["spellTree"]["spellSlotList"])
                {
                    spell["spellPoints"] = 10;
                }
                // A creates the clan through the backend before B's menu loads, so B joins an
                // existing clan by its tag with an empty token.
                string clanTag = (string)a.Send("clan/create", "player-a", new JObject { ["valueOne"] = "Spell Friends", ["valueTwo"] = new JObject() })["tag"];
                run.ToTheMenu();
                ClanService clans = GlobalContext.GetService<ClanService>();
                SpellSharingService sharing = GlobalContext.GetService<SpellSharingService>();
                Frames.Wait(clans.JoinHandler.JoinClan(clanTag, "", false));

                User b = GlobalContext.GetModel<IGameState>().User;
                // The spell's details, from the heroes tab: its request button.
                Frames.Tap("DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)[1]");
                // From the heroes tab, B opens the first hero's spell tree, then its first spell
                // entry, then the spell details' request button.
                Frames.Tap("DialogController/MainDialog(Clone)/tabView/content/HeroSelectionTab(Clone)/heroList/listLayouter/heroCellPrefab(Clone)/spellTreeButton");
                Frames.Tap("DialogController/SpellTreeDialog(Clone)/collectionWidget/layouter/categoryWidgetPrefab(Clone)/entryPrefab(Clone)/button");
                Frames.Tap("DialogController/SpellDetailsDialog(Clone)/requestWidget/requestButton");
                Frames.RunUntil(() => sharing.GetPlayerRequest() != null, "B's request did not start.");
                SpellVO asked = sharing.GetPlayerRequest().Spell;
                // The spell's points before the gift; the later check is that they rise by exactly
                // what A shares.
                int before = (int)asked.SpellPoints;

                // A sees the request in the clan and gives what it asks for.
                JToken request = a.Send("clan/get", "player-a", new JObject { ["valueOne"] = clanTag, ["valueTwo"] = -1 })["memberList"]
                    .Single(entry => (string)entry["tag"] == b.PlayerTag)["spellPointRequest"];
                int asks = (int)request["requestedSpellPoints"];
                a.Send("clan/sharespellpoints", "player-a", new JObject { ["valueOne"] = b.PlayerTag, ["valueTwo"] = asks });

                // B collects from its request's cell in its clan log.
                Refreshed(sharing.CanCollectRequest);
                // Two back presses close the spell details and spell tree dialogs, so the main
                // dialog's tab bar can be tapped.
                GlobalContext.GetSignal<BackButtonPressedSignal>().Dispatch();
                GlobalContext.GetSignal<BackButtonPressedSignal>().Dispatch();
                Frames.Tap("DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)[4]");
                Frames.Tap("DialogController/MainDialog(Clone)/tabView/content/ClanTab(Clone)/clanLogWidget/layout[1]/SpellSharing(Clone)/CollectVisuals/collectButton");
                Frames.RunUntil(() => asked.SpellPoints == before + asks, "B's spell points did not rise.");

                // The collected request is over: the clan fetched again holds none for B.
                Frames.Wait(clans.GetHandler.GetClan(clanTag));
                Assert.Null(sharing.GetPlayerRequest());
            }
        }

        private static void InTheThirdArea(JObject account)
        {
            // Clans unlock in the second area; a clan costs soft currency.
            account["areaDefinitionId"] = 3;
            account["stageDefinitionId"] = 31;
            account["softCurrency"] = 1000;
        }

        /// <summary>
        /// The local player's clan fetched again until it shows what the other player did (a fetch
        /// still running from before the change answers the clan as it was).
        /// </summary>
        private static ClanService Refreshed(System.Func<bool> until)
        {
            // UpdatePlayerClan(true) is asked for on every frame until the condition holds; the
            // service is returned so that a caller can read the refreshed clan at once.
            Frames.RunUntil(() =>
            {
                GlobalContext.GetService<ClanUpdateService>().UpdatePlayerClan(true);
                return until();
            }, "The clan did not show the other player's change.");
            return GlobalContext.GetService<ClanService>();
        }

        private static void WithSpellPoints(JObject account)
        {
            InTheThirdArea(account);
            // Every spell slot of the account's first hero gets 10 spell points.
            foreach (JObject spell in account["heroList"][0]["spellTree"]["spellSlotList"])
            {
                spell["spellPoints"] = 10;
            }
        }

        private static JToken MemberOf(BackendClient player, string clanTag, string memberTag)
        {
            // Always sent under player-b's id, whichever client is passed, so the clan is read as
            // player-b sees it; Single throws if the member is absent or listed twice.
            JToken clan = player.Send("clan/get", "player-b", new JObject { ["valueOne"] = clanTag, ["valueTwo"] = -1 });
            return clan["memberList"].Single(entry => (string)entry["tag"] == memberTag);
        }

        private static int LevelOf(BackendClient player, string clanTag, string memberTag)
        {
            return (int)MemberOf(player, clanTag, memberTag)["level"];
        }

        private static JToken RequestOf(BackendClient player, string clanTag, string memberTag)
        {
            return MemberOf(player, clanTag, memberTag)["spellPointRequest"];
        }
    }
}
