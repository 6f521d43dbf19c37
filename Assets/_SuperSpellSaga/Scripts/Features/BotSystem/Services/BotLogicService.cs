/*
 * Answers the questions a bot asks about an opponent during a match: whether they are casting, how
 * long their cast has left, and how strong their current, queued, active and in-flight spells are.
 * Every query reads live state from match models registered in GlobalContext, so each result
 * describes the current tick only. The handicap helpers map an elo to its match category and scale
 * a range by that category's handicap, shifted by an adjustment the caller supplies.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Models;
using Assets._SuperSpellSaga.Scripts.Features.PlayerInput.Entities.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Tools;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services
{
  public class BotLogicService : GameUtilities.Communication.Services.api.IService
  {
    /// <summary>
    /// Highest hero level; bot levels can be capped at it, and the bot definition service uses it
    /// to classify strong and boss bots.
    /// </summary>
    public static readonly ObscuredInt MaxLevel = 15;

    ///  Checks if player is casting anything
    /// Provide castingTimeOverlapTicks to check if the player is about to next foremost cast's finish
    public ObscuredBool IsCastingAnything(SuperSpellPlayer player, int castingTimeOverLapTicks = 0 )
    {
      if (GlobalContext.GetModel<IMatchPlayerInputModel>().GetPlayerInputState(player).IsBuildingSpell)
      {
        return true;
      }

      SpellChain spellChain = GlobalContext.GetModel<IMatchPlayerInputModel>().GetPlayerInputState(player).CurrentSpellChain;
      if (spellChain != null && spellChain.ChainLength > (ObscuredInt) 0)
      {
        return true;
      }

      // GetCastTimeLeft returns -1 when nothing is being cast, which fails both tests below for a
      // non-negative overlap. With an overlap of 5, a cast with 3 ticks left counts as finishing
      // and returns false, one with 10 ticks left returns true, and one at exactly 0 returns true.
      ObscuredInt castingTimeLeft = GetCastTimeLeft(player);
      if (castingTimeLeft == (ObscuredInt) 0 || castingTimeLeft > castingTimeOverLapTicks )
      {
        return true;
      }

      return false;
    }
    
    /// Returns time left until current cast is casted
    public ObscuredInt GetCastTimeLeft(SuperSpellPlayer player)
    {
      SpellCastVO spellCast = GlobalContext.GetModel<IMatchCastModel>().GetCastingSpell(player);
      if (spellCast != null)
      {
        ObscuredFloat progress = GlobalContext.GetModel<IMatchCastModel>().GetRelativeCastProgress(player);
        // Remaining ticks are the unfinished fraction of the cast duration, rounded; a 66-tick
        // cast at progress 0.5 has 33 ticks left.
        return (ObscuredInt) Mathf.RoundToInt((spellCast.CastDurationTicks * (1.0f - (float) progress)));
      }
      return (ObscuredInt) (- 1);
    }

    public ObscuredInt GetCastValue( SuperSpellPlayer player, BotSpellDefinition spellsDefinition = null)
    {
      // A reaction time of -1 skips the active-effect and queued-spell checks and counts
      // projectiles with any flight time left, including zero; predicted spell values are used.
      return GetCastPower(player, spellsDefinition, -1,-1, true);
    }

    /// <summary>
    /// Returns summation of current player cast power including: Active casting, and upcoming casting
    /// </summary>
    /// <param name="player">Target player to compute</param>
    /// <param name="spellsDefinition">If provided, the spells checked against this definition for Cast Power calculation, if null, a default value will be calculated</param>
    /// <param name="reactionTimeTicks">The bot will react spells after this tick</param>
    /// <param name="maxActiveTicksLeft">Max ticks in the future to include active spell cast power, set to -1 to disable</param>
    /// <param name="doCalculateSpellValue">Whether to predictively check against cast silence</param>
    /// <returns>Cast Power Points</returns>
    public ObscuredInt GetCastPower( SuperSpellPlayer player, BotSpellDefinition spellsDefinition = null, int reactionTimeTicks = 0, int maxActiveTicksLeft = -1, bool doCalculateSpellValue = false)
    {
      // Each source passes through UpdateCastPower, which keeps the larger value, so the result is
      // the highest single power found.
      ObscuredInt value = 0;

      SpellCastVO castSpell = GlobalContext.GetModel<IMatchCastModel>().GetCastingSpell(player);
      if (castSpell != null)
      {
        // An instant cast is skipped only when an active-tick limit is set.
        if (castSpell.Spell.CastSpeed != ECastSpeeds.Instant || maxActiveTicksLeft == -1 )
        {
          if (spellsDefinition == null || spellsDefinition.Matches(castSpell.Spell, castSpell.SpellLength))
          {
            value = UpdateCastPower(value, castSpell.CastPower, castSpell.Spell, castSpell.SpellLevel, doCalculateSpellValue);
          }
        }
      }

      ObscuredInt currentTick = GlobalContext.GetModel<IMatchStateModel>().CurrentTick;

      if (reactionTimeTicks >= 0 )
      {
        ActiveSpell spellEffectModelEntry = GlobalContext.GetModel<IActiveSpellEffectModel>().GetActiveEffect(player);
        // The queued spell is examined when there is no active effect, or when the effect is
        // within range but ends before the reaction time. An effect that is counted, or that lasts
        // beyond the limit, stops the queued spell from being examined.
        bool wasCheckedBySpellEffect = spellEffectModelEntry == null;
        if (spellEffectModelEntry != null)
        {
          int calculatedTicksLeft = (int) spellEffectModelEntry.EndTick - (int) currentTick;

          // A limit of -1 means no limit, represented here by 99999 ticks.
          bool isWithinActiveEffectTickRange = calculatedTicksLeft <= (maxActiveTicksLeft > -1? maxActiveTicksLeft : 99999);
          // With a reaction time of 10 and an effect ending in 5 ticks, the effect is ignored and
          // the queued spell is checked instead.
          if (calculatedTicksLeft >= reactionTimeTicks && isWithinActiveEffectTickRange)
          {
            if (spellsDefinition == null || spellsDefinition.Matches(spellEffectModelEntry.SpellData.Spell, spellEffectModelEntry.SpellData.SpellLength))
            {
              value = UpdateCastPower(value, spellEffectModelEntry.SpellData.CastPower, spellEffectModelEntry.SpellData.Spell, spellEffectModelEntry.SpellData.SpellLevel, doCalculateSpellValue);
            }
          }
          else if ( isWithinActiveEffectTickRange )
          {
            wasCheckedBySpellEffect = true;
          }
        }

        if (wasCheckedBySpellEffect)
        {
          SpellCastVO nextCastSpell = GlobalContext.GetModel<IMatchCastModel>().GetNextQueuedSpell(player);
          if (nextCastSpell != null)
          {
            if (spellsDefinition == null || spellsDefinition.Matches(nextCastSpell.Spell, nextCastSpell.SpellLength))
            {
              value = UpdateCastPower(value, nextCastSpell.CastPower, nextCastSpell.Spell,nextCastSpell.SpellLevel, doCalculateSpellValue);
            }
          }
        }
      }


      List<ProjectileModel.ProjectileModelEntry> projectiles = GlobalContext.GetModel<IProjectileModel>().GetProjectiles();
      if ( projectiles.Count > 0 )
      {
        foreach (ProjectileModel.ProjectileModelEntry projectileModelEntry in projectiles)
        {
          if (projectileModelEntry.cast.Caster == player)
          {
            // The remaining flight must be strictly greater than the reaction time. A projectile
            // cast at tick 100 with 30 fly ticks, seen at tick 120, has 10 ticks left and is
            // skipped for a reaction time of 10.
            bool isWithinTickRange = projectileModelEntry.castTick + projectileModelEntry.flyTicks - currentTick > reactionTimeTicks;
            if (isWithinTickRange)
            {
              value = UpdateCastPower(value, projectileModelEntry.cast.CastPower, projectileModelEntry.cast.Spell, projectileModelEntry.cast.SpellLevel, doCalculateSpellValue);
            }
          }
        }
      }

      return value;
    }

    private int UpdateCastPower(int knownCastPower, int spellCastPower, SpellDefinition spell, int spellLevel, bool doCalculateSpellValue)
    {
      // With doCalculateSpellValue set, the raw cast power is replaced by
      // SpellCalculationService's prediction for that spell and level.
      int predictedByLogic = doCalculateSpellValue ? (int) GlobalContext.GetService<SpellCalculationService>().GetPredictedSpellValue(spellCastPower, spellLevel, spell) : spellCastPower;
      return Math.Max( knownCastPower, predictedByLogic );
    }

    /// Generates a handicap value for int vars like silenceTick range
    /// Since spell elo range from first available (0) to last available (level * 100) you should use progression 0% - 100%
    ///    0% will now return the highest (most pressure), 100% is the lowest (least pressure)
    public ObscuredInt GetHandicapInt(ObscuredInt max, ObscuredInt elo, ObscuredFloat handicapAdjustment)
    {
      return GetHandicapInt( 0, max, elo, handicapAdjustment );
    }

    /// <summary>
    /// Reads the rubberbanding multiplier set for the match category that contains this elo.
    /// </summary>
    public ObscuredFloat GetRubberbandingMultiplier(ObscuredInt elo)
    {
      MatchCategoryDefinition matchCategory = GlobalContext.GetModel<GameDatabaseModel>().Database.MatchCategoryDatabase.GetMatchCategory(elo);

      return matchCategory.BotRubberbandingMultiplier;
    }

    /// <summary>
    /// Adds the adjustment to the category's handicap, clamps the sum to 0..1 and scales min..max
    /// by it, never returning less than 0. With max 20, handicap 0.3 and adjustment -0.1, the
    /// result is round(20 * 0.2) = 4.
    /// </summary>
    private static ObscuredInt GetHandicapInt(ObscuredInt min, ObscuredInt max, ObscuredInt elo, ObscuredFloat handicapAdjustment)
    {
      ObscuredFloat handicap = GlobalContext.GetModel<GameDatabaseModel>().Database.MatchCategoryDatabase.GetMatchCategory(elo).BotHandicap;
      handicap = (ObscuredFloat) Mathf.Clamp01( (float)handicap + (float)handicapAdjustment );

      ObscuredInt range = (ObscuredInt) (max - min);
      return (ObscuredInt) Math.Max( Mathf.RoundToInt( min + range * (float)handicap ), 0);
    }
  }
}
