/*
 * Debug actions for the clan feature, run from private methods marked ExposeToEditor that read the
 * public inspector fields and call services, requests or signals found through GlobalContext.
 * Actions that get a clan (ShowPlayerClan, JoinClan, GetClan) finish in ShowClan, which opens the
 * clan details dialog. Calls that return a promise log a result with Debug.Log and a failure with
 * Debug.LogWarning, but FindClan and GetTopClans only log the names they get back. The Chat
 * actions each build a clan log payload and pass it to ClanChatService.SendMessage.
 */
using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Emotes.Emotes.impl;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.DialogContexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Facebook.Unity;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans
{
    public class ClanDebugger : MonoBehaviour
    {
        /// <summary>
        /// ClanTag is the tag that JoinClan and GetClan look up, and ClanName is the name
        /// CreateClan uses.
        /// </summary>
        public string ClanTag;
        public string ClanName;
        
        /// <summary>
        /// clanData is passed with ClanName to CreateClan, and filter holds the search criteria
        /// FindClan sends.
        /// </summary>
        [SerializeField] private ClanModificationData clanData;
        [SerializeField] private ClanFilter filter;
        
        public bool ForceScoreUpdate;
        
        /// <summary>
        /// ChatMessage is the text SendTextMessage sends. TargetUser is the profile
        /// ShowPlayerProfile opens and fills both strings in SendEvent. EventType is the kind of
        /// event SendEvent posts.
        /// </summary>
        public string ChatMessage;
        public string TargetUser;
        public EClanLogEvents EventType;

        [ExposeToEditor(null, true, false, null)]
        private void UpdateClan()
        {
            GlobalContext.GetService<ClanUpdateService>().UpdatePlayerClan(true);
        }

        [ExposeToEditor(null, true, false, "User")]
        private void ShowPlayerClan()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            // If the player has no clan, no dialog opens and only a log line is written.
            if (user.Clan != null)
            {
                ShowClan(user.Clan);
            }
            else
            {
                Debug.Log("User has no clan!");
            }
        }
        
        [ExposeToEditor(null, true, false, "User")]
        private void ShowPlayerProfile()
        {
            // Opens TargetUser's profile on the PlayerStats tab by dispatching
            // ShowPlayerProfileSignal.
            GlobalContext.GetSignal<ShowPlayerProfileSignal>().Dispatch(TargetUser, EPlayerProfileTabs.PlayerStats);
        }

        [ExposeToEditor(null, true, false, "User")]
        private void CreateClan()
        {
            GlobalContext.GetService<ClanService>().CreateHandler.CreateClan(ClanName, clanData, true);
        }

        [ExposeToEditor(null, true, false, "User")]
        private void ModifyClan()
        {
            // The context gets whatever GetPlayerClan returns without a null check. That value can
            // be null, which is why the chat handler's Connect tests for it.
            ClanModifyDialogContext context = new ClanModifyDialogContext();
            context.Clan = GlobalContext.GetService<ClanService>().GetPlayerClan();
            
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ClanModifyDialog>(context);
        }
        
        [ExposeToEditor(null, true, false, "User")]
        private void JoinClan()
        {
            // A successful join logs the clan's name and shows it in the details dialog. A
            // rejected promise only logs the exception message as a warning.
            GlobalContext.GetService<ClanService>().JoinHandler.JoinClan(ClanTag).Then(clan =>
            {
                Debug.Log("Joined: " + clan.Name);
                ShowClan(clan);
            }).Catch(exception => Debug.LogWarning("Could not join clan: " + exception.Message));
        }
        
        [ExposeToEditor(null, true, false, "User")]
        private void LeaveClan()
        {
            // The leave result is logged as it is, and a failure is logged as a warning.
            GlobalContext.GetService<ClanService>().LeaveHandler.LeaveClan().Then(result =>
            {
                Debug.Log("Clan left: " + result);
            }).Catch(exception => Debug.LogWarning("Could not leave clan: " + exception.Message));
        }
        
        [ExposeToEditor(null, true, false, "Members")]
        private void ShareInvite()
        {
            GlobalContext.GetService<SharingService>().ShareClanInvite();
        }
        
        [ExposeToEditor(null, true, false, "Clans")]
        private void GetClan()
        {
            GlobalContext.GetService<ClanService>().GetHandler.GetClan(ClanTag).Then(clan =>
            {
                Debug.Log("Clan: " + clan.Name);
                ShowClan(clan);
            }).Catch(exception => Debug.LogWarning("Could not get clan: " + exception.Message));
        }

        [ExposeToEditor(null, true, false, "User")]
        private void IsUnlocked()
        {
            Debug.Log(GlobalContext.GetService<ClanService>().IsClanFeatureUnlocked());
        }
        
        [ExposeToEditor(null, true, false, "Clans")]
        private void FindClan()
        {
            // Sends filter with true and, on success, logs each clan's name in the order returned.
            // Nothing is logged on failure.
            FindClansRequest.SendRequest(filter, true).Then(clans =>
            {
                Debug.Log("Clans: ");
                foreach (var clan in clans)
                {
                    Debug.Log(clan.Name);
                }
            });
        }
        
        [ExposeToEditor(null, true, false, "Clans")]
        private void GetTopClans()
        {
            // Asks for the top clans with 10 as the argument and logs each name returned.
            GetTopClansRequest.SendRequest(10).Then(clans =>
            {
                Debug.Log("Clans: ");
                foreach (var clan in clans)
                {
                    Debug.Log(clan.Name);
                }
            });
        }

        [ExposeToEditor(null, true, false, "Chat")]
        private void SendTextMessage()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            // clanMember.Level is read without a null check, so the player must already be a clan
            // member when this runs.
            var clanMember = GlobalContext.GetService<ClanService>().GetPlayerClanMember();
            var data = new TextClanLogMessage(clanMember.Level, ChatMessage);
            GlobalContext.GetService<ClanChatService>().SendMessage(data);
        }
        
        [ExposeToEditor(null, true, false, "Chat")]
        private void SendEvent()
        {
            // TargetUser fills both string arguments. The area and skill events below fill those
            // slots with the player's tag and name.
            EventClanLogMessage data = new EventClanLogMessage(EventType, TargetUser, TargetUser);
            GlobalContext.GetService<ClanChatService>().SendMessage(data);
        }
        
        [ExposeToEditor(null, true, false, "Chat")]
        private void SendAreaUnlockEvent()
        {
            // Walks the area chain from FirstArea through NextArea into a list, so that one area
            // can be picked at random.
            var area = GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea;
            var areaIdList = new List<AreaDefinition>();
            while (area != null)
            {
                areaIdList.Add(area);
                area = area.NextArea;
            }

            var user = GlobalContext.GetModel<IGameState>().User;
            // With int arguments Random.Range leaves out the upper bound, so 4 areas give an index
            // from 0 to 3. An empty chain gives Range(0, 0), which returns 0, and indexing the
            // empty list then throws.
            var areaIdexp = areaIdList[Random.Range(0, areaIdList.Count)];
            var areaid = (int) areaIdexp.Id;
            var data = new EventClanLogMessage(EClanLogEvents.AreaUnlocked, user.PlayerTag, user.PlayerName);
            // Only the area's numeric id goes with the event, stored under the key areaId.
            data.Parameters.SetInt("areaId", areaid);
            GlobalContext.GetService<ClanChatService>().SendMessage(data);
        }
        
        [ExposeToEditor(null, true, false, "Chat")]
        private void SendSkillRankEvent()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            var hero = user.HeroStorage.ActiveHero;
            var data = new EventClanLogMessage(EClanLogEvents.SkillRankReached, user.PlayerTag, user.PlayerName);
            // Rank, hero id and active skin id are added as int parameters, so the message
            // describes the active hero as it is at send time.
            data.Parameters.SetInt("heroRank", hero.Rank);
            data.Parameters.SetInt("heroId",  (int) hero.Definition.Id);
            data.Parameters.SetInt("skinId",  hero.ActiveSkin.Id);
            GlobalContext.GetService<ClanChatService>().SendMessage(data);
        }
        
        [ExposeToEditor(null, true, false, "Chat")]
        private void SendDeckOfActiveHero()
        {
            var hero = GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero;
            // The deck comes from the active hero's spell tree and is sent with the hero id and
            // skin id.
            var data = new SpellDeckClanLogMessage((int) hero.Definition.Id, hero.ActiveSkin.Id, hero.SpellTree.GetCardDeck());
            GlobalContext.GetService<ClanChatService>().SendMessage(data);
        }
        
        [ExposeToEditor(null, true, false, "Chat")]
        private void SendReplay()
        {
            var profile = GlobalContext.GetModel<IGameState>().User.PublicProfile;
            // With no recorded matches nothing is sent. This also avoids indexing an empty list
            // after Random.Range(0, 0).
            if (profile.Matches.Count > 0)
            {
                var data = new ReplayClanLogMessage(profile.Matches[Random.Range(0, profile.Matches.Count)], profile.Tag);
                GlobalContext.GetService<ClanChatService>().SendMessage(data);
            }
        }
        
        [ExposeToEditor(null, true, false, "Chat")]
        private void SendEmote()
        {
            EmoteDatabase database = GlobalContext.GetModel<GameDatabaseModel>().Database.EmoteDatabase;
            // Picks a random emote from the database and sends only its Id, cast to int.
            var data = new EmoteClanLogMessage((int) database.GetEmotes()[Random.Range(0, database.GetEmotes().Count)].Id);
            GlobalContext.GetService<ClanChatService>().SendMessage(data);
        }

        /// <summary>
        /// Used by ShowPlayerClan, JoinClan and GetClan. Wraps the clan in a details context and
        /// opens ClanDetailsDialog through OpenDialogSignal.
        /// </summary>
        private void ShowClan(Clan clan)
        {
            ClanDetailsDialogContext context = new ClanDetailsDialogContext();
            context.Clan = clan;
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ClanDetailsDialog>(context);
        }
    }
}
