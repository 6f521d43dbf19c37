/*
 * Holds one match participant's combat and progression state: current, maximum and starting hit
 * points, death, XP and level, each stored as ProtectedInt or obscured values. Changes go through
 * methods that update the value and then dispatch a global signal. Healing, max HP and XP changes
 * clamp their inputs or consult PlayerLevelService. EarnXp feeds CalculateLevelUp, which calls
 * SetLevel. ChangeMaxHp, Heal and SetKilled route through SetHitpoints. Equality and hashing
 * depend only on MatchPlayerId.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities
{
    public class SuperSpellPlayer : IEquatable<SuperSpellPlayer>
    {
        public struct Config
        {
            public IMatchParticipant Participant;
            public CharacterDefinition Character;
            public int Seed;
            public bool IsLocalPlayer;
            public int HitPoints;
            public int MaxHitPoints;
        }
        
        /// <summary>
        /// Backing stores for the int-valued stats; the public properties read and write their
        /// Value, and UpdateEncryption and CheckMemoryPurity also use some of them directly.
        /// </summary>
        private readonly ProtectedInt hitPointsShadow;
        private readonly ProtectedInt maxHitPointsShadow;
        private readonly ProtectedInt startHitPointsShadow;
        private readonly ProtectedInt isKilledShadow;
        private readonly ProtectedInt xpShadow;
        private readonly ProtectedInt levelShadow;
        
        public ObscuredInt ReportedTurn;
        public ObscuredFloat ReportedTurnTime;
        public CharacterDefinition TheCharacterDefinition;
        
        public IPlayerProfile PlayerProfile => MatchParticipant.PlayerProfile;
        public IMatchParticipant MatchParticipant { get; private set; }
        public int MatchPlayerId => MatchParticipant.MatchPlayerId;
        public EPlayerTypes PlayerType { get; set; }
        public ObscuredInt StartMaxHitPoints { get; private set; }
        
        public ObscuredInt Hitpoints
        {
            get { return hitPointsShadow.Value; }
            private set { hitPointsShadow.Value = value; }
        }
        
        public ObscuredInt MaxHitpoints
        {
            get { return maxHitPointsShadow.Value; }
            private set { maxHitPointsShadow.Value = value; }
        }
        
        public ObscuredInt StartHitPoints
        {
            get { return startHitPointsShadow.Value; }
            private set { startHitPointsShadow.Value = value; }
        }
        
        /// <summary>
        /// Stored as 42 when killed and 0 otherwise; the getter treats any positive stored value as
        /// killed.
        /// </summary>
        public ObscuredBool IsKilled
        {
            get { return (ObscuredBool) (isKilledShadow.Value > 0); }
            set { isKilledShadow.Value = value ? 42 : 0; }
        }
        
        public ObscuredInt KilledTurn { get; private set; }
        public ObscuredBool HasComittedSuicide { get; private set; }
        
        public ObscuredInt XP
        {
            get { return xpShadow.Value; }
            private set { xpShadow.Value = value; }
        }

        public ObscuredInt Level
        {
            get { return levelShadow.Value; }
            private set { levelShadow.Value = value; }
        }

        public ObscuredInt Seed { get; private set; }

        /// <summary>
        /// Asked of PlayerLevelService on every read rather than cached, so it follows Level as it
        /// changes.
        /// </summary>
        public ObscuredBool HasMaxLevel =>
            GlobalContext.GetService<PlayerLevelService>().HasPlayerMaxLevel(this);
        
        public ISpellCardDeck CardDeck => PlayerProfile.Deck;

        public readonly List<ObscuredLong> ReportedGameHashes = new List<ObscuredLong>();
        
        public ObscuredBool IsLocalPlayer = false;

        /// <summary>
        /// Reads PlayerType through MatchParticipant.PlayerProfile, so config.Participant must be
        /// set. Starting hit points copy config.HitPoints, XP starts at 0 and Level at 1.
        /// </summary>
        public SuperSpellPlayer(Config config)
        {
            MatchParticipant = config.Participant;
            IsLocalPlayer = config.IsLocalPlayer;
            TheCharacterDefinition = config.Character;
            
            hitPointsShadow = new ProtectedInt(config.HitPoints, 6);
            maxHitPointsShadow = new ProtectedInt(config.MaxHitPoints, 4);
            startHitPointsShadow = new ProtectedInt(config.HitPoints, 4);
            StartMaxHitPoints = config.MaxHitPoints;
            isKilledShadow = new ProtectedInt(0, 4);
            Seed = config.Seed;
            xpShadow = new ProtectedInt(0, 4);
            levelShadow = new ProtectedInt(1, 4);
            PlayerType = PlayerProfile.PlayerType;
        }

        public void SetSuddenDeathMode()
        {
            // Sets the maximum to 1 by subtracting all but one point: with max 30 the delta is
            // -29. ChangeMaxHp then cuts current hit points down to 1, and it does nothing if the
            // player is killed.
            ChangeMaxHp(-(MaxHitpoints - 1));
        }

        public int GetTotalRequiredXpForNextLevel()
        {
            return (int) GlobalContext.GetService<PlayerLevelService>().GetRequiredXpPerLevel(this);
        }

        public int GetRemainingRequiredXpForLevelUp()
        {
            // Clamped at zero so XP above the requirement never reports a negative remainder, e.g.
            // required 100 and XP 120 gives 0.
            return Mathf.Max(GetTotalRequiredXpForNextLevel() - XP, 0);
        }

        /// <summary>
        /// Raises at most one level per call and carries leftover XP over: XP 250 against 100
        /// required gives level 2 and XP 150, with no second level-up until the next EarnXp.
        /// Reaching the maximum level resets XP to 0 instead.
        /// </summary>
        private void CalculateLevelUp()
        {
            PlayerLevelService playerLevelService = GlobalContext.GetService<PlayerLevelService>();
            int requiredXp = GetTotalRequiredXpForNextLevel();
            
            if (!HasMaxLevel && XP >= requiredXp)
            {
                ObscuredInt newLevel = Level + 1;
                
                if (newLevel < playerLevelService.GetMaximalPlayerLevel())
                {
                    XP -= requiredXp;   
                }
                else
                {
                    XP = 0;
                }
                
                SetLevel(newLevel);
            }
        }
        
        public void SetLevel(ObscuredInt newLevel)
        {
            // Only a real change dispatches PlayerLeveledUpSignal, carrying the new level and the
            // previous one.
            if (newLevel != Level)
            {
                ObscuredInt oldLevel = Level;
                Level = newLevel;
                GlobalContext.GetSignal<PlayerLeveledUpSignal>().Dispatch(new PlayerLevelUpVO(this, Level, oldLevel));
            }
        }
        
        public void AdjustHitpoints(ObscuredInt delta)
        {
            SetHitpoints(Hitpoints + delta);
        }
        
        /// <summary>
        /// Applies the value without clamping to 0 or MaxHitpoints; Heal and ChangeMaxHp do their
        /// own limiting. The signal gets both the old and the new value.
        /// </summary>
        public void SetHitpoints(ObscuredInt newHitpoints)
        {
            int oldHitpoints = Hitpoints;
            Hitpoints = newHitpoints;
            GlobalContext.GetSignal<PlayerHitpointsChangedSignal>().Dispatch(this, oldHitpoints, Hitpoints);
        }
        
        public void Heal(ObscuredInt healPower)
        {
            // Killed players receive no heal and no heal signal.
            if (!IsKilled)
            {
                // Caps the heal at the missing hit points: max 20, current 17 and power 5 gives 3,
                // and the signal reports both 3 and the requested 5.
                ObscuredInt effectivelyHealed = Mathf.Min(MaxHitpoints - Hitpoints, healPower);
                SetHitpoints(Hitpoints + effectivelyHealed);
                GlobalContext.GetSignal<PlayerReceivedHealSignal>().Dispatch(new PlayerHealVO(this, effectivelyHealed, healPower));
            }
        }

        public void ChangeMaxHp(ObscuredInt delta)
        {
            if (!IsKilled)
            {
                // When the maximum drops below current hit points, they are cut to the new maximum
                // through SetHitpoints, so the hit point signal fires before
                // PlayerMaxHpChangedSignal.
                MaxHitpoints += delta;

                if (Hitpoints > MaxHitpoints)
                {
                    SetHitpoints(MaxHitpoints);
                }
                
                GlobalContext.GetSignal<PlayerMaxHpChangedSignal>().Dispatch(this, delta);
            }
        }
        
        public void EarnXp(ObscuredInt xpEarned)
        {
            if (!HasMaxLevel)
            {
                ObscuredInt effectiveXpEarned = xpEarned;
                // Negative earnings cannot push XP below zero: XP 30 with -50 earned becomes -30,
                // leaving XP at 0. The signal carries this effective amount, and then level-up is
                // checked.
                if (XP + effectiveXpEarned < 0)
                {
                    effectiveXpEarned = (ObscuredInt) (-1 * XP);
                }
                
                XP += effectiveXpEarned;
                GlobalContext.GetSignal<PlayerReceivedXpSignal>().Dispatch(new PlayerXpVO(this, effectiveXpEarned));
                CalculateLevelUp();
            }
        }

/// <summary>
/// We do need to be able to compare the instances to recognise, if its the same.
/// In game Hash should always be enough, but because of substitutional calls, we better use a more robust way.
/// </summary>
/// <param name="other"></param>
/// <returns></returns>
        public bool Equals(SuperSpellPlayer other)
        {
            return other != null && MatchPlayerId == other.MatchPlayerId;
        }

        public override bool Equals(object obj)
        {
            return obj is SuperSpellPlayer superSpellPlayer && Equals(superSpellPlayer);
        }

        /// <summary>
        /// Matches Equals by returning MatchPlayerId, so instances for the same match player share
        /// set and dictionary slots regardless of their other state.
        /// </summary>
        public override int GetHashCode()
        {
            return MatchPlayerId;
        }

        public override string ToString()
        {
            return $"[SSP] MatchId: {MatchPlayerId} - {MatchPlayerId} - {PlayerProfile.PlayerName} - {(IsLocalPlayer ? "Local" : "Nonlocal")} - Seed: {Seed}";
        }

        public string ToShortString()
        {
            return $"[{(IsLocalPlayer ? "Local" : "Nonlocal")} Player {PlayerProfile.PlayerName}]";
        }

        /// <summary>
        /// Combines the alteration checks of the current and maximum hit point shadows with ||, so
        /// the second check is skipped once the first returns true.
        /// </summary>
        public bool CheckMemoryPurity()
        {
            return hitPointsShadow.RunAlterationCheck()
                   || maxHitPointsShadow.RunAlterationCheck();
        }

        public void SetKilled(ObscuredInt currentTurn, bool hasCommittedSuicide)
        {
            // Only the first call records the death; later calls keep the original turn and
            // suicide flag. Hit points go to 0 through SetHitpoints, so the change signal still
            // fires.
            if (!IsKilled)
            {
                IsKilled = true;
                HasComittedSuicide = hasCommittedSuicide;
                KilledTurn = currentTurn;
                SetHitpoints(0);   
            }
        }

        public void UpdateEncryption()
        {
            // Range with int arguments excludes the upper bound, so key is 0 to 7 and each call
            // reaches exactly one of the eight cases.
            int key = UnityEngine.Random.Range(0, 8);
            
            switch (key)
            {
                    case 0: IsKilled.RandomizeCryptoKey();
                        break;
                    case 1: KilledTurn.RandomizeCryptoKey();
                        break;
                    case 2: startHitPointsShadow.UpdateEncryption();
                        break;
                    case 3: maxHitPointsShadow.UpdateEncryption();
                        break;
                    case 4: hitPointsShadow.UpdateEncryption();
                        break;
                    case 5: XP.RandomizeCryptoKey();
                        break;
                    case 6: Level.RandomizeCryptoKey();
                        break;
                    case 7: Seed.RandomizeCryptoKey();
                        break;
            }
        }
    }
}
