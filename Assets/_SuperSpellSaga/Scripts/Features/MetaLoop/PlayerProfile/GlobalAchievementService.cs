/*
 * Tracks the last known score of each player stat and, when an updated score passes a milestone's
 * required counter, queues that milestone's global achievement for reporting. Scores are seeded
 * once on the first user load, and every later user update rescans all stats against them.
 * Releasing the last block on a stat type also rescans them. Queued entries are reported to the
 * game service and shown as in-game notifications unless their stat type is blocked. Blocked
 * entries stay queued until the type is unblocked or a forced update names it, so both reporting
 * paths drain one shared pending list.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{
	using _SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
	using global::_SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
	using _SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
	using _SuperSpellSaga.Scripts.Meta.Definitions;
	using _SuperSpellSaga.Scripts.Native;
	using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
	using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
	using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
	using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
	using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
	using GameUtilities.Common.impl;
	using GameUtilities.Communication.Registries.impl;
	using GameUtilities.Communication.Services.api;
	using Galbezo.Scripts.Logger;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class GlobalAchievementService : IService
	{
		#region LOGGING

		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(GlobalAchievementService));

		#endregion

		// Fields

		private readonly Dictionary<EPlayerStatTypes, AnchoredBool> achievementBlockers;

		/// <summary>
		/// Pending milestones with the stat type they belong to, one entry per GlobalId; an entry
		/// leaves the list only once it has been reported, so blocked entries survive across
		/// updates.
		/// </summary>
		private readonly List<KeyValuePair<EPlayerStatTypes, PlayerStatMilestoneDefinition>> achievementsToUpdate;

		/// <summary>
		/// Last score seen per stat type; a missing key reads as 0, so a stat first seen after load
		/// treats every milestone above zero as newly reached.
		/// </summary>
		private readonly Dictionary<EPlayerStatTypes, int> progressLookUp;

		/// <summary>
		/// Readonly and set only here, so the connected path always also shows the in-game
		/// notification.
		/// </summary>
		private readonly bool showAlreadyUnlockedAchievements = true;

		// Constructor

		public GlobalAchievementService()
		{
			// Both dictionaries use the same comparer for their stat-type keys.
			this.achievementBlockers = new Dictionary<EPlayerStatTypes, AnchoredBool>(EPlayerStatTypesComparer.Instance);
			this.progressLookUp = new Dictionary<EPlayerStatTypes, int>(EPlayerStatTypesComparer.Instance);
			this.achievementsToUpdate = new List<KeyValuePair<EPlayerStatTypes, PlayerStatMilestoneDefinition>>();

			// Runs only on the first user load; until then no scores are seeded and profile
			// updates are not listened to.
			GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(InitializeAchievements);
		}

		/// <summary>
		/// Seeds the baseline without queuing anything, so milestones reached before this load are
		/// not reported again; the update listener is added only after seeding so the first
		/// comparison has a baseline.
		/// </summary>
		private void InitializeAchievements(User user)
		{
			// Set initial user stats states
			foreach(PlayerStat stat in user.PublicProfile.Stats)
			{
				this.progressLookUp[stat.Type] = stat.Score;
			}
			GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnProfileUpdated);
		}

		/// <summary>
		/// The passed user is ignored; UpdateAchievements reads the current user from the game
		/// state instead.
		/// </summary>
		private void OnProfileUpdated(User user)
		{
			UpdateAchievements();
		}

		/// <summary>
		/// Several callers can block the same type with different anchors; the blocker is created
		/// on first use with an initial value of false.
		/// </summary>
		public void BlockAchievementType(EPlayerStatTypes type, object anchor)
		{
			if(!this.achievementBlockers.TryGetValue(type, out AnchoredBool blocker))
			{
				blocker = new AnchoredBool(false);
				this.achievementBlockers.Add(type, blocker);
			}
			blocker.AddAnchor(anchor);
		}

		/// <summary>
		/// An unknown type does nothing. When the blocker stops reading true, a rescan runs and
		/// sends the entries that stayed queued while the type was blocked.
		/// </summary>
		public void UnblockAchievementType(EPlayerStatTypes type, object anchor)
		{
			if(this.achievementBlockers.TryGetValue(type, out AnchoredBool blocker))
			{
				blocker.RemoveAnchor(anchor);

				// As we might have missed some achievements notifications, verify them one by one
				if(!blocker.IsTrue)
				{
					UpdateAchievements();
				}
			}
		}

		/// <summary>
		/// A type with no blocker entry counts as unblocked.
		/// </summary>
		public bool IsAchievementTypeBlocked(EPlayerStatTypes type)
		{
			return this.achievementBlockers.TryGetValue(type, out AnchoredBool blocker) && blocker.IsTrue;
		}

		/// <summary>
		///     Reports all new unlocked achievements.
		///     This can be run in any context, regardless of the current notification blockings.
		/// </summary>
		public void UpdateAchievements()
		{
			// Stats always come from the current game-state user, not from any signal argument.
			User user = GlobalContext.GetModel<IGameState>().User;
			CheckPlayerStats(user.PublicProfile.Stats);
		}

		/// <summary>
		///     Overrides all potential achievement blockers.
		///     This attempts to send and to notify the user for all unlocked achievements.
		/// </summary>
		public void ForceAchievementUpdate(params EPlayerStatTypes[] types)
		{
			// The lambda defers the join until the message is logged. UpdateAchievements first
			// queues newly reached milestones and sends the unblocked ones. The second send then
			// reports any queued entry whose type is in the list, ignoring blockers; with an empty
			// list nothing is forced.
			LOGGER.LogInfo("Achievement update forced: {0}", () => string.Join(", ", types));

			// Pick up new achievements
			UpdateAchievements();

			// Force report
			SendAchievements(achievementType => Array.IndexOf(types, achievementType) >= 0);
		}

		/// <summary>
		/// Example: previous score 8, new score 12, milestones at 5, 10 and 15. Only 10 is queued,
		/// because 5 is not above 8 and 15 is not reached. The baseline then becomes 12, even if
		/// the score went down.
		/// </summary>
		private void CheckPlayerStats(List<PlayerStat> stats)
		{
			foreach(PlayerStat stat in stats)
			{
				this.progressLookUp.TryGetValue(stat.Type, out int previousScore);

				// Throw achievement only if there is new one unlocked
				if(previousScore < stat.Score)
				{
					UpdateGlobalAchievement(stat, previousScore);
				}

				// Update progress
				this.progressLookUp[stat.Type] = stat.Score;
			}

			// Try sending and notifying the user for all new acquired achievements
			if(this.achievementsToUpdate.Count > 0)
			{
				// Only unblocked types are sent here; blocked entries remain in the list.
				SendAchievements(type => !IsAchievementTypeBlocked(type));
			}
		}

		private void UpdateGlobalAchievement(PlayerStat stat, int previousScore)
		{
			// Global achievement
			foreach(PlayerStatMilestoneDefinition milestone in stat.Milestones)
			{
				// A milestone counts only if it has a GlobalId, lies strictly above the old score
				// and is at or below the new score.
				if(!string.IsNullOrEmpty(milestone.GlobalId) && 
						milestone.RequiredCounter > previousScore && 
						stat.Score >= milestone.RequiredCounter)
				{
					LOGGER.LogInfo("Registering global achievement unlock: '{0}' - '{1}'", stat.Type, milestone.GlobalId);
					// The log line above fires on every crossing, but a GlobalId already pending
					// is not added a second time.
					if(!IsAchievementIdRegisteredForUpdate(milestone.GlobalId))
					{
						this.achievementsToUpdate.Add(new KeyValuePair<EPlayerStatTypes, PlayerStatMilestoneDefinition>(stat.Type, milestone));
					}
				}
			}
		}

		private bool IsAchievementIdRegisteredForUpdate(string milestoneGlobalId)
		{
			foreach(KeyValuePair<EPlayerStatTypes, PlayerStatMilestoneDefinition> pair in this.achievementsToUpdate)
			{
				if(pair.Value.GlobalId == milestoneGlobalId)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The login state only picks the path. Both paths report the milestone's AndroidId to the
		/// game service with a value of 100.
		/// </summary>
		private void SendAchievements(Func<EPlayerStatTypes, bool> validator)
		{
			if(GlobalContext.GetService<IGameServices>().IsLoggedIn)
			{
				OnConnectedToGameService(validator);
			}
			else
			{
				OnConnectingToGameServicesFailed(validator);
			}
		}

		private void OnConnectedToGameService(Func<EPlayerStatTypes, bool> validator)
		{
			// Iterates over a copy because reported entries are removed from the live list inside
			// the loop.
			foreach(KeyValuePair<EPlayerStatTypes, PlayerStatMilestoneDefinition> pair in new List<KeyValuePair<EPlayerStatTypes, PlayerStatMilestoneDefinition>>(this.achievementsToUpdate))
			{

				if(!validator(pair.Key))
				{
					LOGGER.LogInfo("Game Center notification '{0}' is blocked. Waiting for forced trigger.", pair.Value.GlobalId);
					continue;
				}

				LOGGER.LogInfo("Sending global achievement unlock: '{0}'", pair.Value.GlobalId);

				// Report that regardless of googleAchievement id being null
				GlobalContext.GetService<IGameServices>().UpdateAchievment(pair.Value.AndroidId, 100);

				// Notify the user only when the information is not coming from the game service directly
				// as the user already knows about it .. hopefully
				if(this.showAlreadyUnlockedAchievements)
				{
					ShowLocalAchievement(pair.Key, pair.Value);
				}

				// Cleanup
				this.achievementsToUpdate.Remove(pair);
				GlobalContext.GetSignal<AchievementCompletedSignal>().Dispatch(pair.Key);
			}
		}

		/// <summary>
		/// The exception defaults to null and only affects the final warning; SendAchievements
		/// never passes one. Entries the validator accepts are still reported to the game service,
		/// then shown locally and removed.
		/// </summary>
		private void OnConnectingToGameServicesFailed(Func<EPlayerStatTypes, bool> validator, Exception exception = null)
		{
			foreach(KeyValuePair<EPlayerStatTypes, PlayerStatMilestoneDefinition> pair in new List<KeyValuePair<EPlayerStatTypes, PlayerStatMilestoneDefinition>>(this.achievementsToUpdate))
			{
				if(validator(pair.Key))
				{
					// User not connected to game center, notify with locale notification
					LOGGER.LogInfo("User not connected to game service, showing in-game global achievement unlock: '{0}'", pair.Value.GlobalId);

					// Report that regardless of googleAchievement id being null
					GlobalContext.GetService<IGameServices>().UpdateAchievment(pair.Value.AndroidId, 100);

					// Notify
					ShowLocalAchievement(pair.Key, pair.Value);

					// Cleanup
					this.achievementsToUpdate.Remove(pair);
				}
				else
				{
					LOGGER.LogInfo("Local notification '{0}' is blocked. Waiting for forced trigger.", pair.Value.GlobalId);
				}
			}

			if(exception != null)
			{
				LOGGER.LogWarning("Achievements not sent: " + exception.Message);
			}
		}

		/// <summary>
		/// Looks up the stat again from the current user to build the achievement text, then
		/// dispatches AchievementCompletedSignal.
		/// </summary>
		private void ShowLocalAchievement(EPlayerStatTypes type, PlayerStatMilestoneDefinition definition)
		{
			User user = GlobalContext.GetModel<IGameState>().User;
			PlayerStat stat = user.PublicProfile.GetStat(type);
			GlobalContext.GetSignal<ShowIngameNotificationSignal>().Dispatch(
					new IngameNotificationContext(
						stat.GetAchievementText(definition),
						new LocalizedText("label_notification_achievementUnlocked"),
						new LocalizedText("button_collect_milestone"),
						ENotificationType.Achievement
					)
			);
			LOGGER.LogInfo("Showing local notification for achievement: {0}", definition.GlobalId);

			GlobalContext.GetSignal<AchievementCompletedSignal>().Dispatch(type);
		}
	}
}
