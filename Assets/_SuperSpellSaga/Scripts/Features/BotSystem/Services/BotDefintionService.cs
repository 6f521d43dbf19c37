/*
 * Chooses bot opponents and builds their match configuration. The selection methods copy the bot
 * list given at construction, then shuffle or scan the copy and filter it by character, spell
 * tree, elo or area unlocks, falling back to a random bot when nothing fits. Power levels come
 * from the match category database: an elo maps to a category power level, optionally randomized,
 * and a player's power comes from their deck and character level. CreateBotConfig combines these
 * with the boss power correction into the elo, skill tendency, handicap, deck, name and skin of a
 * BotConfig, and CreateBossBotConfig feeds it the current area's boss. Game state is read through
 * GlobalContext at call time, so those models and services must be registered before any call.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.GameData.Bots;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Tools;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using BotMatchParticipant = Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities.BotMatchParticipant;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services
{
  public class BotDefintionService : IService
  {
    /// <summary>
    /// Pool the service picks from, stored as given; the selection methods shuffle copies, so the
    /// order of this list is not changed here.
    /// </summary>
    private readonly List< BotDefinition > bots;

    public BotDefintionService(List< BotDefinition > bots)
    {
      this.bots = bots;
    }

    private BotDefinition GetRandomBot()
    {
      // Picks from the whole pool with no filtering; it is the fallback when a filtered search
      // finds nothing.
      return GlobalContext.GetService< RandomGenerator >().GetRandom( bots );
    }

    /// Returns a random bot, instead of just appropriated power
    // Useful at doing show or making bots unpredictable, avoid when you know unlocks are not fine (like story)
    public BotDefinition GetAppropriateBotByCharacter( CharacterDefinition character, int elo = int.MaxValue )
    {
      if (character == null)
      {
        return null;
      }

      // Shuffling a copy makes the first matching bot a random one among all matches, while the
      // order of the shared pool stays intact.
      List< BotDefinition > botDefinitions = new List< BotDefinition >( bots );
      ListTools.Shuffle( botDefinitions );
      foreach (BotDefinition botDefinition in botDefinitions)
      {
        // Needs the same character id and a deck elo no higher than the limit; the default of
        // int.MaxValue accepts any deck elo. When no bot qualifies, the method returns null.
        if ((int) botDefinition.BotCharacter.Id == (int) character.Id && botDefinition.DeckElo <= elo)
        {
          return botDefinition;
        }
      }

      return null;
    }

    /// Returns a random bot, instead of just appropriated power
    // Useful at doing show or making bots unpredictable, avoid when you know unlocks are not fine (like story)
    public BotDefinition GetAppropriatedBot( AreaDefinition area, ObscuredInt activeHeroElo )
    {
      List< BotDefinition > botDefinitions = new List< BotDefinition >( bots );
      ListTools.Shuffle( botDefinitions );
      foreach (BotDefinition botDefinition in botDefinitions)
      {
        // A negative hero elo counts as 0, so a hero at elo -50 still matches bots whose deck elo
        // is 0 or lower.
        bool eloOkay = Mathf.Max( (int) activeHeroElo, 0 ) >= botDefinition.GetDeckElo();
        if (eloOkay)
        {
          // && binds tighter than ||, so a null area accepts every bot that passes the elo check.
          // Otherwise the area must have the bot's hero unlocked and a spell unlock level at least
          // as high as the deck's area unlock level.
          if (area == null || area.HasHeroUnlocked( botDefinition.BotCharacter ) && area.SpellUnlockLevel >= botDefinition.DeckAreaUnlockLevel)
          {
            return botDefinition;
          }
        }
      }

      // The fallback ignores both elo and area, so the caller can still get a bot above the hero's
      // elo.
      return GetRandomBot();
    }

    public BotDefinition GetAppropriateBotForLocalPlayer()
    {
      User user = GlobalContext.GetModel<IGameState>().User;
      // An unknown area id falls back to the database's first area, so the area filter still gets
      // a value.
      AreaDefinition area = GlobalContext.GetModel<GameDatabaseModel>().Database.GetAreaDefinition( user.AreaDefinitionId.Value );
      if (area == null)
      {
        area = GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea;
      }

      ObscuredInt activeHeroElo = user.HeroStorage.ActiveHero.Elo;
      return GetAppropriatedBot( area, activeHeroElo );
    }

    /// <summary>
    /// Among bots of the player's spell tree, picks the one whose deck shares the most spells with
    /// the player's deck. The score counts every pair of equal spell ids, so two copies of a spell
    /// in the player's deck against one copy in the bot deck score 2.
    /// </summary>
    public BotDefinition GetAppropriatedBotByPlayer( SuperSpellPlayer matchPlayer )
    {
      List< BotDefinition > botDefinitions = new List< BotDefinition >( bots );
      BotDefinition bestMatch = null;
      // Starting at -1 lets the first eligible bot win even with zero shared spells. The strict
      // comparison below keeps the earliest bot in list order when scores tie.
      ObscuredInt bestMatchScore = -1;
      foreach (BotDefinition botDefinition in botDefinitions)
      {
        if ((int) botDefinition.BotCharacter.SpellTree.Id == (int) matchPlayer.TheCharacterDefinition.SpellTree.Id)
        {
          ObscuredInt matchCount = 0;
          List< ISpellCard > playerSpellCards = new List< ISpellCard >();
          matchPlayer.CardDeck.GetCards( playerSpellCards );
          foreach (ISpellCard playerCard in playerSpellCards)
          {
            foreach (SpellDefinition spellDefinition in botDefinition.Deck)
            {
              if ((int) spellDefinition.Id == (int) playerCard.SpellDefinition.Id)
              {
                matchCount++;
              }
            }
          }

          if (matchCount > bestMatchScore)
          {
            bestMatchScore = matchCount;
            bestMatch = botDefinition;
          }
        }
      }

      if (bestMatch != null)
      {
        return bestMatch;
      }

      // Reached only when no bot shares the player's spell tree.
      return GetRandomBot();
    }
    
    /// <summary>
    /// Looks up the match category that contains this elo and returns the bot power level set for
    /// it.
    /// </summary>
    public ObscuredFloat GetCategoryPowerLevelByElo(ObscuredInt elo)
    {
      MatchCategoryDefinition matchCategory = GlobalContext.GetModel<GameDatabaseModel>().Database.MatchCategoryDatabase.GetMatchCategory(elo);
      return matchCategory.BotPowerLevel;
    }
    
    /// <summary>
    /// Overload that starts a fresh deviation sum of 0, so no correction carries over between
    /// calls.
    /// </summary>
    public ObscuredInt GetPowerLevelByElo(ObscuredInt elo, float randomFactor, bool capToMaxLevel = true)
    {
      return GetPowerLevelByElo(elo, new FloatObject(0), randomFactor, capToMaxLevel);
    }

    /// <summary>
    /// Turns an elo into a whole bot level: the category power level plus a random offset, minus
    /// the running deviation in deviationSum, then truncated and clamped. Passing the same
    /// FloatObject to successive calls pulls results back toward the category level. With level
    /// 10.5 and no randomness, the first call returns 10 and stores -0.5; the second adds 0.5,
    /// returns 11 and brings the sum back to 0.
    /// </summary>
    public ObscuredInt GetPowerLevelByElo(ObscuredInt elo, FloatObject deviationSum, float powerLevelRandomnessFactor, bool capToMaxLevel = true)
    {
      ObscuredFloat categoryLevel = GetCategoryPowerLevelByElo( elo );
      ObscuredFloat powerLevelRandomness = 0.0f;
      if (powerLevelRandomnessFactor > 0.0f)
      {
        // The offset spans plus or minus the factor times the category level; level 10 with factor
        // 0.2 gives plus or minus 2.
        ObscuredFloat maxRandomRange = (ObscuredFloat) ( (float) categoryLevel * powerLevelRandomnessFactor );
        powerLevelRandomness = maxRandomRange;
        // Of three draws, the one closest to zero is kept, starting from the edge of the range,
        // which biases the offset toward small values.
        for (int i = 0; i < 3; i++)
        {
          ObscuredFloat randomValue = (ObscuredFloat) (Random.Range( -maxRandomRange, maxRandomRange ));
          if (Mathf.Abs( randomValue ) < Mathf.Abs( powerLevelRandomness ))
          {
            powerLevelRandomness = randomValue;
          }
        }
      }
      powerLevelRandomness = (ObscuredFloat) ((float) powerLevelRandomness - deviationSum.Value);
      
      // The int cast truncates toward zero, so 10.9 becomes 10.
      ObscuredInt resultPowerLevel = (ObscuredInt)(int)(categoryLevel + powerLevelRandomness);
      // The deviation is measured before clamping, so the cap does not feed back into the running
      // sum.
      ObscuredFloat deviation = (ObscuredFloat) ((int) resultPowerLevel - (float) categoryLevel);
      deviationSum.Value = (ObscuredFloat) (deviationSum.Value + (float) deviation);
      if (capToMaxLevel)
      {
        // Levels never go below 1; with the cap they also stay at or below
        // BotLogicService.MaxLevel.
        return (ObscuredInt) Mathf.Clamp( (int) resultPowerLevel, 1, (int) BotLogicService.MaxLevel );
      }
      else
      {
        return (ObscuredInt) Mathf.Max( 1, (int) resultPowerLevel );
      }
    }

    // Eg:  Profile.CharacterLevel + Active Spell Levels in deck
    public ObscuredFloat GetProfilePowerLevel(IPlayerProfile profile)
    {
      // Averages card levels, weighting each card by its spell category level. A level 3 card in
      // category 1 and a level 5 card in category 2 give (3 + 10) / 3, about 4.33.
      ObscuredFloat powerLevelMixture = 0.0f;

      ObscuredInt divides = 0;
      foreach (ISpellCard spellCard in profile.Deck)
      {
        ObscuredInt spellCategoryLevel = spellCard.SpellDefinition.Category.Level;
        powerLevelMixture = (ObscuredFloat)((float) powerLevelMixture + (int) spellCard.Level * (int) spellCategoryLevel);
        divides = (ObscuredInt)((int) divides + (int) spellCategoryLevel);
      }

      powerLevelMixture = (ObscuredFloat) ((float) powerLevelMixture / (int) divides);
      // Character level acts as a floor, so a character level of 6 lifts that 4.33 to 6.
      return (ObscuredFloat) Mathf.Max( (float) powerLevelMixture, (int) profile.CharacterLevel );
    }

    /// <summary>
    /// Builds a config for the boss of the user's current area, using the first area when the id is
    /// unknown.
    /// </summary>
    public BotMatchParticipant.BotConfig CreateBossBotConfig(IPlayerProfile profile)
    {
      User user = GlobalContext.GetModel< IGameState >().User;
      AreaDefinition bossArea = GlobalContext.GetModel< GameDatabaseModel >().Database.GetAreaDefinition( user.AreaDefinitionId.Value );
      if (bossArea == null)
      {
        bossArea = GlobalContext.GetModel< GameDatabaseModel >().Database.FirstArea;
      }
      BotDefinition areaBoss = bossArea.AreaBoss;
      string characterName  = GlobalContext.GetService<LocalizationService>().GetText( areaBoss.BotCharacter.Details.CharacterName );
      ObscuredFloat damageReduction = user.AreaBossDamage.Value;
      // The negated value is passed on as the eloModifier argument of CreateBotConfig; 2 area boss
      // attacks give -66.
      ObscuredInt attacksImmunityTicks = (ObscuredInt)((ObscuredInt) user.AreaBossAttacks.Value * (-1) * 33); // Aprox 1 second to ticks = 33
      ObscuredInt botElo = areaBoss.Elo;
      // Passes the boss definition's own elo, so CreateBotConfig takes its fixed-elo branch when
      // that elo is 0 or higher. Afterwards the generated name is replaced with the localized boss
      // character name.
      BotMatchParticipant.BotConfig botConfig = CreateBotConfig( new Multiplayer.VOs.UserProfile( user ), areaBoss, botElo , attacksImmunityTicks);
      botConfig.BotName = characterName;
      botConfig.MatchStartDamage = (float)damageReduction;
      return botConfig;
    }

    /// <summary>
    /// Uses the profile's own elo as the bot elo and lets the bot be picked for the local player.
    /// </summary>
    public BotMatchParticipant.BotConfig CreateBotConfig(IPlayerProfile profile, int eloModifier = 0)
    {
      return CreateBotConfig( profile, null, (int) profile.Elo, eloModifier );
    }

    /// <summary>
    /// Derives every bot parameter from one chosen definition. A definition elo of -1 or lower
    /// means the bot scales with botElo and the opponent's power. Any other value fixes the bot's
    /// elo and sets the skill elo tendency to 0.
    /// </summary>
    public BotMatchParticipant.BotConfig CreateBotConfig(IPlayerProfile profile, BotDefinition botDefinition, int botElo, int eloModifier = 0)
    {
      
      // Pick bot
      if (botDefinition == null)
      {
        // Without a definition, the pick follows the local player's area and active hero, not the
        // profile argument.
        botDefinition = GetAppropriateBotForLocalPlayer();
      }

      float opponentPowerLevel = (float) GlobalContext.GetService<BotDefintionService>().GetProfilePowerLevel( profile );
      bool isStrongBot = false;
      bool isBossBot = false;
      
      // Define root vars
      ObscuredInt estimatedBotPower = botElo;
      // botElo seeds three values that the branches below can split apart: the power used for the
      // level and BotPowerElo, the elo used to build the deck, and the skill elo.
      ObscuredInt botDbBasedPower = botElo;
      ObscuredInt  botMaxElo = botElo;
      ObscuredFloat botSkillEloModifyTendency = 1.0f;
      ObscuredFloat chattinessMultiplier = 1.0f;
      
      // Elo comes from the bot definition
      ObscuredFloat botHandicapAdjust = 0;
      // Adjust bot elo and//or difficulty
      if (botDefinition.Elo <= -1)
      {
        MatchCategoryDatabase matchCategoryDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database.MatchCategoryDatabase;
        MatchCategoryDefinition opponentCategory = matchCategoryDatabase.GetMatchCategory( botElo );
        // A category above MaxLevel cannot be matched by hero levels alone, so it marks a strong
        // bot.
        isStrongBot = opponentCategory.BotPowerLevel > BotLogicService.MaxLevel;
        float powerLevelDifference = opponentCategory.BotPowerLevel - opponentPowerLevel;
        if (powerLevelDifference > 0 )
        {
          // The more the category outpowers the opponent, the smaller the tendency. A difference
          // of 0.5 gives factor 2 and tendency 0.5, while any difference up to 0.25 leaves the
          // tendency at 1.
          float factor = Mathf.Max( 1, powerLevelDifference * 4 );
          botSkillEloModifyTendency = botSkillEloModifyTendency * (1.0f/factor);
        }

        // if bot is stronger than player, decrease handicap, so he will play easier
        if (powerLevelDifference > 0)
        {
          botHandicapAdjust -= powerLevelDifference;
        }

        // A positive correction means the category sits far enough above the opponent, or above
        // MaxLevel, to be treated as a boss fight.
        float bossBotPowerCorrection = GetBossBotPowerCorrection( opponentPowerLevel, opponentCategory.BotPowerLevel );
        if (bossBotPowerCorrection > 0.00001f)
        {
          if (isStrongBot)
          {
            float categoryDown = opponentCategory.BotPowerLevel - bossBotPowerCorrection;
            float categoryUp = opponentCategory.BotPowerLevel + bossBotPowerCorrection;
            // For strong bots, the deck elo drops to the category lower by the correction and the
            // power elo rises to the category higher by it. Category power 17 with a correction of
            // 2 reads MinElo from the categories at power 15 and 19.
            botMaxElo = matchCategoryDatabase.GetMatchCategoryByPower( categoryDown ).MinElo;
            botDbBasedPower = matchCategoryDatabase.GetMatchCategoryByPower( categoryUp ).MinElo;
          }
          isBossBot = true;
          chattinessMultiplier = 0.0f;

          if (isStrongBot)
          {
            botSkillEloModifyTendency = 0.0f;
          }
        }
      }
      else
      {
        // In this branch estimatedBotPower also takes the fixed elo; in the scaling branch it
        // stays at botElo.
        botDbBasedPower = (ObscuredInt) botDefinition.Elo;
        botMaxElo = (ObscuredInt) botDbBasedPower;
        estimatedBotPower = botDbBasedPower;
        botSkillEloModifyTendency = 0.0f;
      }

      // With randomness 0 and no cap, the level is the category power level truncated to a whole
      // number, at least 1, and it can exceed MaxLevel.
      ObscuredInt estimatedBotLevel = GlobalContext.GetService<BotDefintionService>().GetPowerLevelByElo( botDbBasedPower, 0, false);
      // eloModifier shifts only the elo used to build the deck; BotPowerElo and BotSkillElo in the
      // config are unchanged.
      int actualBotElo = (int)botMaxElo + eloModifier;
      Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api.ISpellCardDeck botCardDeck = GlobalContext.GetService< SpellDatabaseService >().GetBotDeck( botDefinition, actualBotElo, estimatedBotPower, botSkillEloModifyTendency );

      // Pick skin
      BotDatabase botDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database.BotDatabase;
      string name;
      Assets._SuperSpellSaga.Scripts.Features.Characters.Models.SkinDefinition skinDefinition = botDefinition.GetRandomHeroSkin(isBossBot);
      // Regular bots get a random arena fallback name. Boss bots that are not strong get the
      // localized strong-bot name built from their character's name. Strong bots get the
      // "character_area1boss_name" text and the character's boss skin.
      if (!isBossBot)
      {
        // Random.Range with int arguments excludes the upper bound, so every index it returns is
        // valid for a non-empty list.
        name = botDatabase.ArenaBotFallbackNames[Random.Range( 0, botDatabase.ArenaBotFallbackNames.Count )];
      }
      else if (!isStrongBot)
      {
        string botName = GlobalContext.GetService< LocalizationService >().GetText( botDefinition.BotCharacter.Details.CharacterName );
        name = GlobalContext.GetService< LocalizationService >().GetText( "strong_bot_name", botName );
      }
      else
      {
        name = GlobalContext.GetService< LocalizationService >().GetText( "character_area1boss_name" );
        skinDefinition = botDefinition.BotCharacter.BossBotSkin;
      }


      // Create bot config
      BotMatchParticipant.BotConfig botConfig = new BotMatchParticipant.BotConfig
      {
        HeroLevel = (int) estimatedBotLevel,
        BotPowerElo = (int) botDbBasedPower,
        Skin =  skinDefinition,
        AreaId = (int) profile.AreaId,
        BotName = name,
        BotSkillElo = (int) estimatedBotPower,
        BotDefinition = botDefinition,
        BotHandicapAdjustment = botHandicapAdjust,
        OpponentPowerLevel = opponentPowerLevel,
        Deck = botCardDeck,
        EloModifier = eloModifier,
        Seed = (int) GlobalContext.GetService< RandomGenerator >().GenerateSeed(),
        IsStrongBot = isBossBot,
        ChattinessMultiplier = chattinessMultiplier,
      };

      return botConfig;
    }

    /// <summary>
    /// True when a boss correction applies: the category for this elo is far enough above the
    /// player's power, or above MaxLevel.
    /// </summary>
    public bool IsBossBotRequired(ObscuredInt playerElo, ObscuredFloat playerPower)
    {
      return GetBossBotPowerCorrection( playerPower, GlobalContext.GetService< BotDefintionService >().GetCategoryPowerLevelByElo( playerElo ) ) > 0;
    }

    /// <summary>
    /// The bot must beat the player's power by a margin: the larger of 1.5 above the player's power
    /// or 1.9 above its integer part. Player power 5.2 gives max(6.9, 6.7) = 6.9, so bot power 9
    /// returns 2.1. The result is never negative, and any power above MaxLevel returns at least the
    /// amount by which it exceeds MaxLevel.
    /// </summary>
    public float GetBossBotPowerCorrection(ObscuredFloat playerPower, ObscuredFloat botPower)
    {
      ObscuredFloat powerLevelMinDifference = Mathf.Max( (int) (float) playerPower + 1.9f, (float)playerPower + 1.5f); 
      return Mathf.Max( (float) botPower - (float)powerLevelMinDifference, Mathf.Max( 0f, (float)botPower -  (int)BotLogicService.MaxLevel)); 
    }
  }
}
