/*
 * Feeds backend clan records, built by the helpers at the bottom, into a Clan and checks what its
 * member storage and the members' spell point requests then hold. Members are matched by tag
 * across updates, so an existing ClanMember object is kept and refreshed rather than replaced, and
 * a record without a member list falls back to its reported count. The class derives from
 * TimerServiceTests, whose constructor installs the timer contexts before each test and whose
 * Dispose removes them after it. The GlobalContext collection keeps these tests from running in
 * parallel with others that install contexts.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Configs.impl;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using Xunit;

namespace SuperSpellSaga.Tests.Meta
{
    /// <summary>
    /// Clan membership as the backend reports it: members matched by tag, counts, open spell
    /// point requests.
    /// </summary>
    [Collection("GlobalContext")]
    public class ClanTests : TimerServiceTests
    {
        // Request timers count down on the realtime timer, which runs on the timer service.
        public ClanTests() : base("Test.Clans")
        {
        }

        [Fact]
        public void AClanTakesTheBackendStateAndItsMembers()
        {
            var clan = new Clan();

            // Two members, A at level 3 and B at level 0; tag, name, status, icon and score come
            // from CreateClan.
            clan.Update(CreateClan(Member("A", 3), Member("B", 0)));

            Assert.Equal("CLAN1", clan.Tag);
            Assert.Equal("Spell Weavers", clan.Name);
            Assert.Equal(EClanStatus.Private, clan.Status);
            Assert.Equal(7, clan.Icon.GemId);
            Assert.Equal(2, clan.MemberStorage.MemberCount);
            Assert.Equal(3, clan.MemberStorage.GetClanMember("A").Level);
            Assert.Equal("Name of B", clan.MemberStorage.GetClanMember("B").Name);
            // Each member points back to the clan that holds it.
            Assert.Same(clan, clan.MemberStorage.GetClanMember("B").Clan);
            // An unknown tag returns null rather than throwing.
            Assert.Null(clan.MemberStorage.GetClanMember("C"));
        }

        [Fact]
        public void AnUpdateKeepsKnownMembersAddsNewOnesAndDropsMissingOnes()
        {
            var clan = new Clan();
            clan.Update(CreateClan(Member("A", 3), Member("B", 0)));
            // The object is kept so the test can show that the second update refreshes it rather
            // than creating a new one.
            ClanMember b = clan.MemberStorage.GetClanMember("B");

            // B stays with level 1, A is missing and C is new, so the storage ends with B and C.
            clan.Update(CreateClan(Member("B", 1), Member("C", 0)));

            // Same reference: the member object for a kept tag is updated in place, so anything
            // holding it sees the new level.
            Assert.Same(b, clan.MemberStorage.GetClanMember("B"));
            Assert.Equal(1, b.Level);
            Assert.Null(clan.MemberStorage.GetClanMember("A"));
            Assert.NotNull(clan.MemberStorage.GetClanMember("C"));
            Assert.Equal(2, clan.MemberStorage.MemberCount);
        }

        [Fact]
        public void ASearchResultWithoutMemberListCountsTheReportedMembers()
        {
            var clan = new Clan();
            BackendClan data = CreateClan();
            // A search result carries only a count: a null list and 30 members.
            data.memberList = null;
            data.memberCount = 30;

            clan.Update(data);

            Assert.Equal(30, clan.MemberStorage.MemberCount);
            // With 30 reported members the storage counts as full, even though it holds no member
            // objects.
            Assert.True(clan.MemberStorage.IsFull);
            Assert.Empty(clan.MemberStorage.GetMembers());
        }

        [Fact]
        public void TheSameSpellPointRequestIsUpdatedInPlaceAndAnotherOneReplacesIt()
        {
            var clan = new Clan();
            BackendClanMember data = Member("A", 0);
            // The member arrives with a request created at 1000 that has received 2 of 10 points.
            data.spellPointRequest = Request(creationDate: 1000, received: 2);
            clan.Update(CreateClan(data));
            ClanMember member = clan.MemberStorage.GetClanMember("A");
            SpellPointRequest request = member.SpellPointRequest;

            // The same creation date is treated as the same request.
            member.Update(Request(creationDate: 1000, received: 5));
            Assert.Same(request, member.SpellPointRequest);
            Assert.Equal(5, request.ReceivedPoints);

            // A new creation date makes a new request object.
            member.Update(Request(creationDate: 2000, received: 0));
            Assert.NotSame(request, member.SpellPointRequest);

            // The cast picks the request overload of Update, and null clears the member's request.
            member.Update((BackendSpellPointRequest)null);
            Assert.Null(member.SpellPointRequest);
        }

        [Fact]
        public void ARequestIsFinishedWhenAllPointsArrivedOrItsTimeIsUp()
        {
            BackendSpellPointRequest running = Request(creationDate: 1000, received: 4);
            // An hour left with 4 of 10 points received: still running.
            running.timeLeft = 3600;
            var request = new SpellPointRequest(running);
            Assert.False(request.HasFinished());

            // 10 received equals the 10 requested, which finishes it even with time left.
            request.UpdateReceivedPoints(10);
            Assert.True(request.HasFinished());
            request.Dispose();

            // With no time left it is over even though points are missing.
            Assert.True(new SpellPointRequest(Request(creationDate: 1000, received: 4)).HasFinished());
        }

        /// <summary>
        /// Builds a private clan record with fixed tag, name, icon and score, whose member list and
        /// count both come from the given members, so an empty call gives an empty list and a count
        /// of zero.
        /// </summary>
        private static BackendClan CreateClan(params BackendClanMember[] members)
        {
            return new BackendClan
            {
                tag = "CLAN1",
                token = "token",
                clanDisplayName = "Spell Weavers",
                description = "We weave spells.",
                createdAtTimestamp = 1500000000000L,
                clanStatus = (int)EClanStatus.Private,
                clanRegion = "DE",
                requiredScore = 100,
                icon = new BackendClanIcon { emblemId = 1, gemId = 7, iconId = 3, gradientId = 1 },
                score = 1200,
                memberList = new List<BackendClanMember>(members),
                memberCount = members.Length,
                memberVersion = 4
            };
        }

        /// <summary>
        /// Builds a member whose score object carries the same tag and the name "Name of " plus the
        /// tag, which the first test reads back.
        /// </summary>
        private static BackendClanMember Member(string tag, int level)
        {
            return new BackendClanMember
            {
                tag = tag,
                level = level,
                scoreObject = new BackendPlayerScore
                {
                    tag = tag,
                    clanTag = "CLAN1",
                    name = "Name of " + tag,
                    board = "global",
                    country = "DE",
                    seasonResults = new List<BackendSeasonResult>()
                }
            };
        }

        /// <summary>
        /// Builds a request for 10 points with no time left; tests that need a running request set
        /// timeLeft afterwards.
        /// </summary>
        private static BackendSpellPointRequest Request(long creationDate, int received)
        {
            return new BackendSpellPointRequest
            {
                heroId = 1,
                spellSlotId = 2,
                requestedSpellPoints = 10,
                receivedSpellPoints = received,
                timeLeft = 0,
                creationDate = creationDate
            };
        }
    }
}
