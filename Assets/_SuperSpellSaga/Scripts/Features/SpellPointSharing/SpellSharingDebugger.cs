/*
 * Inspector tool for testing spell sharing in the Unity editor. It copies sharing storage values
 * into public fields and exposes actions marked with ExposeToEditor. Awake subscribes to the
 * request and reset cooldowns and to received soft currency, and OnDestroy removes the same
 * handlers. The actions request for the chosen hero spell, share Amount with the first clan member
 * who has a request, and collect through the service. Others run backend cheats, grant CheatAmount
 * spell points and log every running clan request.
 */
using System;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Handlers;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using MultiplayerSystem.Networking.Dto;
using Assets._SuperSpellSaga.Scripts.Network.Data;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing
{
    public class SpellSharingDebugger : MonoBehaviour
    {
        /// <summary>
        /// Request and GetSpellPoints look up the hero by Hero.Id cast to int; Request also needs
        /// Spell to exist in that hero's spell tree.
        /// </summary>
        public CharacterDefinition Hero;
        public SpellDefinition Spell;

        /// <summary>
        /// Display-only text of the latest cooldown value, in standard TimeSpan formatting: 90
        /// seconds shows as "00:01:30".
        /// </summary>
        public string RequestCooldown;
        public string ResetCooldown;

        /// <summary>
        /// Holds only the new value from the last ReceivedSoftCurrency change; the previous value
        /// is dropped.
        /// </summary>
        public int ReceivedReward;

        public string UserTag;
        /// <summary>
        /// Amount is the number of points Share sends; CheatAmount is how many points
        /// GetSpellPoints asks the backend to grant.
        /// </summary>
        public int Amount;
        public int CheatAmount;

        private void Awake()
        {
            var storage = GlobalContext.GetModel<IGameState>().User.SpellSharingStorage;

            storage.RequestCooldown.OnUpdated += UpdateCooldown;
            storage.ShareResetCooldown.OnUpdated += UpdateResetCooldown;

            storage.ReceivedSoftCurrency.Subscribe(UpdateReceivedReward);
        }

        private void UpdateCooldown(TimeSpan timeSpan)
        {
            RequestCooldown = timeSpan.ToString();
        }

        private void UpdateResetCooldown(TimeSpan timeSpan)
        {
            ResetCooldown = timeSpan.ToString();
        }

        /// <summary>
        /// Removes exactly the method groups added in Awake, so the storage stops calling into this
        /// component once it is gone.
        /// </summary>
        protected void OnDestroy()
        {
            var storage = GlobalContext.GetModel<IGameState>().User.SpellSharingStorage;

            storage.RequestCooldown.OnUpdated -= UpdateCooldown;
            storage.ShareResetCooldown.OnUpdated -= UpdateResetCooldown;

            storage.ReceivedSoftCurrency.Unsubscribe(UpdateReceivedReward);
        }

        private void UpdateReceivedReward(int prev, int newAmount)
        {
            ReceivedReward = newAmount;
        }

        /// <summary>
        /// Uses a fresh RequestSpellPointsHandler instead of the service's, so its already-running
        /// guard is separate from the one the game uses.
        /// </summary>
        [ExposeToEditor]
        private void Request()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            var hero = user.HeroStorage.GetHero((int)Hero.Id);
            var spell = hero.SpellTree.GetSpell(Spell);

            new RequestSpellPointsHandler()
                .Request(spell, false)
                .Then(() =>
                {
                    Debug.Log("Done!");
                })
                .Catch(ex =>
                {
                    Debug.LogWarning(ex.Message);
                });
        }

        [ExposeToEditor]
        private void Share()
        {
            var clan = GlobalContext.GetService<ClanService>().GetPlayerClan();

            if (clan == null)
            {
                Debug.LogWarning("NO clan!");

                return;
            }

            ClanMember target = null;

            // Takes the first member with any non-null request, in whatever order GetMembers
            // returns them; this can be the player's own request.
            foreach (var clanMember in clan.MemberStorage.GetMembers())
            {
                if (clanMember.SpellPointRequest != null)
                {
                    target = clanMember;
                    break;
                }
            }

            if (target == null)
            {
                Debug.LogWarning("NO request!");

                return;
            }

            // Also a fresh handler, separate from the service's share handler.
            var promise = new ShareSpellPointsHandler().ShareSpellPoints(target.Tag, Amount, true);

            // The rewards dialog opens at once and is given the pending share promise, so it waits
            // for the backend result itself.
            var context = new Features.MetaLoop.Rewards.RewardsDialogContext
            {
                RewardPromise = promise
            };

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<Features.MetaLoop.Rewards.RewardsDialog>(context);
        }

        /// <summary>
        /// Goes through the service, so it joins a collect the game already has running instead of
        /// starting a second one.
        /// </summary>
        [ExposeToEditor]
        private void Collect()
        {
            GlobalContext.GetService<SpellSharingService>()
                         .Collect()
                         .Then(() =>
                         {
                             Debug.Log("Collected");
                         })
                         .Catch(ex =>
                         {
                             Debug.LogWarning("OMG FAILED: " + ex.Message);
                         });
        }

        [ExposeToEditor]
        private void ResetSharing()
        {
            new Cheats.CheatImpls.SimpleBackendCheat("Reset spell sharing", "resetSpellSharing").Execute();
        }

        [ExposeToEditor]
        private void ResetRequest()
        {
            new Cheats.CheatImpls.SimpleBackendCheat("Reset spell request", "resetSpellRequest").Execute();
        }

        [ExposeToEditor]
        private void GetSpellPoints()
        {
            var hero = GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHero((int)Hero.Id);

            // The update handle is registered before the cheat request is sent and then passed
            // back with the returned user, so HandleBackendUser can match the response to this
            // update.
            var handle = BackendResponseHandler.RegisterUserUpdate();

            CheatBackendRequest.SendRequest<BackendUser>("getSpellPoints", hero.Id, CheatAmount)
                               .Then(user =>
                               {
                                   BackendResponseHandler.HandleBackendUser(handle, user);
                                   GlobalContext.GetSignal<ShowToastSignal>().Dispatch(new ToastVO(new FixedLocalizedText("Cheat Executed")));
                               })
                               .Catch(ex =>
                               {
                                   Debug.LogWarning("Error: " + ex.Message);
                               });
        }

        [ExposeToEditor]
        private void LogRunningRequests()
        {
            var clan = GlobalContext.GetService<ClanService>().GetPlayerClan();

            foreach (var member in clan.MemberStorage.GetMembers())
            {
                if (member.SpellPointRequest != null)
                {
                    var request = member.SpellPointRequest;

                    // Prints received over requested points, so a request with 3 of 10 points
                    // shows "3/10", followed by the timer's time left.
                    Debug.LogFormat("Request for user {0} -> {1}/{2} (Ends in: {3})",
                                    member.Tag, request.ReceivedPoints, request.RequestedPoints, request.Timer.TimeLeft);
                }
            }
        }
    }
}
