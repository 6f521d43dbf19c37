/*
 * After any match that is not a tutorial, gathers match, player, opponent, reward and deck data
 * from global models and services into one "battle" record. It then sends follow-up records: a
 * currency-earned event for the match reward, a "purchase_item" record when a hero key was
 * consumed, and a received-quest event when the reward holds a map reward. The match id from
 * IMatchConfigurationModel links these records as battle_id, item_id and origin id. The battle
 * record is always sent before the follow-ups.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class MatchCompletedTrackingEvent : ABaseTrackingEvent<MatchResultVO, MatchReward>
	{
		public override void OnEventReceived(MatchResultVO result, MatchReward matchReward)
		{
			// Tutorial matches produce no records at all.
			if (result.GameMode is TutorialGameModeDefinition)
				return;

			string matchId = GlobalContext.GetModel<IMatchConfigurationModel>().MatchId;
			var database = GlobalContext.GetModel<GameDatabaseModel>().Database;
			var playerService = GlobalContext.GetService<PlayerService>();
            var user = GlobalContext.GetModel<IGameState>().User;
            
			var localPlayer = playerService.GetLocalPlayer();
			var enemyPlayer = playerService.GetOpponentOfLocalPlayer();

			var matchData = new TrackingData { TrackingName = "battle" };

			matchData.Attributes = new System.Collections.Generic.Dictionary<string, string>();
			matchData.Attributes.Add("battle_id", matchId);

			// PvP matches against a non-human opponent are reported as "BotMatch". Human PvP and
			// every other match type use the MatchType enum name.
			if (result.GameMode.MatchType == EMatchTypes.PvPMatch)
			{
				if (enemyPlayer.PlayerType == EPlayerTypes.Human)
					matchData.Attributes.Add("battle_type", result.GameMode.MatchType.ToString());
                else
	                matchData.Attributes.Add("battle_type", "BotMatch");
			}
            else
			{
                matchData.Attributes.Add("battle_type", result.GameMode.MatchType.ToString());				
			}
			
			// A draw is checked first; otherwise the result depends on whether the winner is the
			// local player.
			matchData.Attributes.Add("battle_result", result.IsDraw ? "Draw" : (result.Winner.IsLocalPlayer ? "Win" : "Lose"));
			// Replaces the metrics dictionary, so only metrics added from here on are sent.
			matchData.Metrics = new System.Collections.Generic.Dictionary<string, float>();
            matchData.Attributes.Add("player_area", user.AreaDefinitionId.Value.ToString());
            matchData.Attributes.Add("player_stage", user.StageDefinitionId.Value.ToString());
            matchData.Attributes.Add("hero_id", user.HeroStorage.ActiveHero.Definition.Id.ToString());
            matchData.Attributes.Add("skin_id", user.HeroStorage.ActiveHero.ActiveSkin.Definition.Id.ToString());
            // The data from MatchObserverService is cast to string for this attribute.
            matchData.Attributes.Add("match_violations", (string)GlobalContext.GetService<MatchObserverService>().GetTrackingData());

			// The key fields are added for PvP matches only.
			if (result.GameMode.MatchType == EMatchTypes.PvPMatch)
			{
				if (matchReward != null)
				{
					// Adds back the key this match consumed to recover the balance from before the
					// match. For example, 2 keys now with ConsumedKey true gives 3. Without a
					// match reward, neither this metric nor chest_opened is added.
					matchData.Metrics.Add("hero_key_balance_start", user.HeroStorage.ActiveHero.Keys + (matchReward.ConsumedKey ? 1 : 0));
					matchData.ObjectAttributes.Add("chest_opened", matchReward.ConsumedKey);
				}

				matchData.ObjectAttributes.Add("has_keys", user.HeroStorage.HasHeroKeys());
			}

			// Skill rank is the Ranking of the match category found from the player's Elo, cast to
			// int. The enemy's rank is found the same way below.
			int heroSkillRank = (int)database.MatchCategoryDatabase.GetMatchCategory(localPlayer.MatchParticipant.PlayerProfile.Elo).Ranking;
            int heroLevel = (int)user.HeroStorage.ActiveHero.Level;

		    matchData.Metrics.Add("hero_skill_rank", heroSkillRank);
		    // new_skill_rank comes from the active hero's Rank, not from the Elo lookup.
		    matchData.Metrics.Add("new_skill_rank", user.HeroStorage.ActiveHero.Rank);
            matchData.Metrics.Add("hero_level", heroLevel);
            
            // Human opponents are identified by player tag. Bots are reported as "Bot", and any
            // non-empty tag is kept in original_enemy_id.
            if (enemyPlayer.PlayerType == EPlayerTypes.Human)
                matchData.Attributes.Add("enemy_id", enemyPlayer.PlayerProfile.PlayerTag);
            else
            {
                matchData.Attributes.Add("enemy_id", "Bot");
                
                if  (!string.IsNullOrEmpty(enemyPlayer.PlayerProfile.PlayerTag))
                    matchData.Attributes.Add("original_enemy_id", enemyPlayer.PlayerProfile.PlayerTag);
            }
                
            int enemyHeroSkillRank = (int)database.MatchCategoryDatabase.GetMatchCategory(enemyPlayer.PlayerProfile.Elo).Ranking;
			int enemyHeroLevel = (int)enemyPlayer.PlayerProfile.CharacterLevel;
			
            matchData.Attributes.Add("enemy_hero_id", enemyPlayer.TheCharacterDefinition.Id.ToString());
            matchData.Attributes.Add("enemy_hero_skinid", enemyPlayer.PlayerProfile.SkinId.ToString());

			matchData.Metrics.Add("enemy_hero_level", enemyHeroLevel);
			matchData.Metrics.Add("enemy_hero_skill_rank", enemyHeroSkillRank);
			matchData.Metrics.Add("enemy_hp_start", enemyPlayer.MaxHitpoints.GetDecrypted());
            // Both differences are enemy minus local player. For example, enemy level 12 against
            // hero level 10 gives 2, and a lower-ranked enemy gives a negative rank diff.
            matchData.Metrics.Add("hero_level_diff", (enemyHeroLevel - heroLevel));
            matchData.Metrics.Add("hero_rank_diff", (enemyHeroSkillRank - heroSkillRank));
		
		    // Without a match reward the bonus is reported as 0f.
		    matchData.ObjectAttributes.Add("skill_rank_bonus_applied", matchReward == null ? 0f : matchReward.ConsumedTeamBonus);
		    // True only when WinCountRewardHelper returns the Cooldown state for the user's
		    // time-passed and victory-count values.
		    matchData.ObjectAttributes.Add("daily_summoning_cooldown", WinCountRewardHelper.GetState(user.WinCountRewardTimePassed.Value, user.WinCountRewardVictoryCount.Value) ==
		            EWinCountRewardStates.Cooldown);

            
            // Each currency metric defaults to 0 when the reward lacks that type, so all four keys
            // are present whenever a reward exists.
            if (matchReward != null && matchReward.Reward != null)
			{
                var reward = matchReward.Reward;

				var runesReward = reward.GetReward<SimpleValueReward>(ERewardType.HERO_RUNES);
				matchData.Metrics.Add("runes_earned", runesReward == null ? 0 : runesReward.Amount);
				
				var vpReward = reward.GetReward<SimpleValueReward>(ERewardType.STAGE_POINTS);
				matchData.Metrics.Add("vp_earned", vpReward == null ? 0 : vpReward.Amount);
				
				var goldReward = reward.GetReward<SimpleValueReward>(ERewardType.SOFT_CURRENCY);
				matchData.Metrics.Add("gold_earned", goldReward == null ? 0 : goldReward.Amount);
				
				var gemReward = reward.GetReward<SimpleValueReward>(ERewardType.HARD_CURRENCY);
				matchData.Metrics.Add("gems_earned", gemReward == null ? 0 : gemReward.Amount);
			}

			IMatchStateModel matchStateModel = GlobalContext.GetModel<IMatchStateModel>();
			
			// Battle time is the finish time minus the start time held by IMatchStateModel.
			matchData.Metrics.Add("battle_time", matchStateModel.MatchFinishTime - matchStateModel.MatchStartTime);

			#region Spell Decks

			var heroSpellDeckList = new List<string>();

			// One card list serves both decks; the Clear before the enemy deck is read empties it
			// of the local player's cards.
			var cardList = new List<ISpellCard>();
			localPlayer.CardDeck.GetCards(cardList);

			foreach (var card in cardList)
			{
				// Each deck entry has the form "spellId_level".
				heroSpellDeckList.Add($"{card.SpellDefinition.Id.ToString()}_{card.Level}");
			}
			
			matchData.ObjectAttributes.Add("hero_spelldeck", heroSpellDeckList);

			var enemyHeroSpellDeckList = new List<string>();

			cardList.Clear();
			enemyPlayer.CardDeck.GetCards(cardList);

			foreach (var card in cardList)
			{
				enemyHeroSpellDeckList.Add($"{card.SpellDefinition.Id.ToString()}_{card.Level}");
			}
			
			matchData.ObjectAttributes.Add("enemy_spelldeck", enemyHeroSpellDeckList);

			#endregion

			Send(matchData);
			
			// Each follow-up checks the match reward itself, so a missing reward only skips those
			// records.
			SendCurrencyEarnedEvent(matchId, matchReward);
			SendPurchaseItemEvent(matchId, matchReward);
			
			if (matchReward != null)
                SendQuestEvent(matchReward.Reward);
        }

		private void SendCurrencyEarnedEvent(string matchId, MatchReward matchReward)
		{
			if (matchReward == null || matchReward.Reward == null)
				return;
			
			var reward = matchReward.Reward;
			var originId = matchId;
            var category = "battle";
            var currencyEarnedTrackingEvent = new CurrencyEarnedTrackingEvent(originId, category, reward);
			currencyEarnedTrackingEvent.Send();
		}
		
		private void SendPurchaseItemEvent(string matchId, MatchReward matchReward)
		{
			if (matchReward == null || matchReward.Reward == null)
				return;
            
            // A purchase_item record with one key spent and quantity 1 is sent only when the match
            // consumed a key.
            if (!matchReward.ConsumedKey)
                return;
            
			var trackingData = new TrackingData { TrackingName = "purchase_item" };
			
			trackingData.Attributes = new System.Collections.Generic.Dictionary<string, string>();
			trackingData.Attributes.Add("item_id", matchId);
			trackingData.Attributes.Add("item_category", "battle");
			
			trackingData.Metrics.Add("keys_spent", 1);
			trackingData.Metrics.Add("quantity", 1);
			
			Send(trackingData);
		}
		
        private void SendQuestEvent(Reward reward)
        {
            if (reward == null)
                return;
            
            if (!reward.HasReward(ERewardType.MAP_REWARD))
                return;
			
            var mapReward = reward.GetReward<MapSlotReward>(ERewardType.MAP_REWARD);

            if (mapReward == null)
                return;
            
            if (mapReward.MapReward == null)
                return;
			
            var questStartedTrackingEvent = new QuestStartedTrackingEvent();
            // The map reward is reported as "received" with false and its definition's duration in
            // seconds as the other arguments.
            questStartedTrackingEvent.TrackQuestEvent(mapReward.MapReward, false, "received", mapReward.MapReward.RewardDefinition.DurationInSeconds);
        }
    }
}
