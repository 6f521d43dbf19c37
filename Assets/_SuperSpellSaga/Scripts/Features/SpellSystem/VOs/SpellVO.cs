using System;
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UtilityTester.CardDeckSystem.api;
using UnityUtilities.Extensions;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs
{
    /// <summary>
    /// Represents a spell with all the spell information needed for the player.
    /// </summary>
    public class SpellVO : ISpellCard
    {
        public SpellTreeVO Owner { get; set; }
        /// <summary>
        /// Id is a save-side identifier that is separate from the definition id. SpellTreeVO
        /// lookups by definition use SpellDefinition.Id.
        /// </summary>
        public ObscuredString Id { get; private set; }
        public ObscuredInt SpellSlotDefinitionId
        {
            get
            {
                return SpellSlotDefinition.Id;
            }
        }
        public SpellTreeSpell SpellSlotDefinition { get; private set; }
        public SpellDefinition SpellDefinition
        {
            get
            {
                return SpellSlotDefinition.Spell;
            }
        }

        /// <summary>
        /// Points used to increase this spell otherwise available for the player to level up any other spell in the spell tree
        /// </summary>
        public ObscuredInt PaidSpellPoints { get; set; }

        public ObscuredInt SpellPoints { get; set; }

        /// <summary>
        /// Index of the spell.
        /// </summary>
        private ObscuredInt slotIndex { get; set; }

        /// <summary>
        /// -1 means the spell is in no slot. Any value of 0 or more counts as activated, even if
        /// that value is not a valid slot index.
        /// </summary>
        public ObscuredInt SlotIndex
        {
            get
            {
                return slotIndex;
            }
            set { slotIndex = value; }
        }

        public ObscuredInt Level { get; set; }

        /// <summary>
        /// returns true when the spell is currently on an active slot
        /// </summary>
        public ObscuredBool IsActivated
        {
            get { return SlotIndex >= 0; }
        }

        /// <summary>
        /// returns true if the spell is unlocked and is not the active spell on a slot
        /// </summary>
        public ObscuredBool IsActivateable
        {
            get { return !IsLocked() && !IsActivated; }
        }

        public SpellVO(string id, SpellTreeSpell spellSlot)
        {
            Id = id;
            SpellSlotDefinition = spellSlot;
            Level = 0;
            SlotIndex = -1;
        }

        public void UpdateSpell(SpellVO other)
        {
            Id = other.Id;
            Level = other.Level;
            PaidSpellPoints = other.PaidSpellPoints;
            SpellPoints = other.SpellPoints;
            SlotIndex = other.SlotIndex;
        }

        public void UnlockSpell()
        {
            Level = SpellDefinition.StartLevel;
        }

        /// <summary>
        /// returns true if spell is locked
        /// </summary>
        public bool IsLocked()
        {
            // This needs both Owner and Owner.Owner (the hero) to be set. A locked hero locks all
            // of its spells.
            return Level == 0 || Owner.Owner.IsLocked();
        }

        /// <summary>
        /// returns true if spell is locked and a player could unlock it
        /// </summary>
        public bool IsUnlockable()
        {
            if (!IsLocked())
            {
                return false;
            }

            User user = GlobalContext.GetModel<IGameState>().User;
            GameDatabaseModel dataModel = GlobalContext.GetModel<GameDatabaseModel>();
            AreaDefinition area = dataModel.Database.GetAreaDefinition(user.AreaDefinitionId.Value);

            return (SpellSlotDefinition.SpellUnlockLevel <= area.SpellUnlockLevel);
        }

        /// <summary>
        /// Returns true if the next level config exists for this spell
        /// </summary>
        public bool HasNextLevel()
        {
            // Level L uses UpgradeCosts[L-1] to reach level L+1. For example, with 3 cost entries,
            // levels 1 to 3 have a next level and level 4 does not. Level 0 gives index -1, which
            // is out of range.
            return SpellDefinition.Category.UpgradeCosts.IsIndexInRange(Level - 1);
        }

        /// <summary>
        /// returns true if the given spell could be increased. If the max level is already reached also false is returned by this method.
        /// </summary>
        public bool IsUpgradeable()
        {
            return !IsLocked() && HasNextLevel() && HasEnoughSpellPointsForUpgrade();
        }

        /// <summary>
        /// returns true if the spell has enough spell points for the next level on this spell
        /// </summary>
        public bool HasEnoughSpellPointsForUpgrade()
        {
            SpellUpgradeCost upgradeCost = GetUpgradeCost();
            if (upgradeCost == null)
            {
                return false;
            }

            return SpellPoints >= upgradeCost.SpellPoints;
        }

        /// <summary>
        /// returns the next cost on this spell for an upgrade
        /// </summary>
        public SpellUpgradeCost GetUpgradeCost()
        {
            if (!HasNextLevel())
            {
                return null;
            }

            return SpellDefinition.Category.UpgradeCosts[Level - 1];
        }
        
        /// <summary>
        /// The level here is 1-based. It returns null when the level is 0 or lower, or when it is
        /// greater than the number of costs.
        /// </summary>
        public SpellUpgradeCost GetUpgradeCost(int level)
        {
            if (level > 0 && level <= SpellDefinition.Category.UpgradeCosts.Count)
                return SpellDefinition.Category.UpgradeCosts[level - 1];
            return null;
        }

        public float GetUpgradeProgress()
        {
            if (HasNextLevel())
            {
                int levelUpCost = GetUpgradeCost().SpellPoints;

                // This can go above 1 when spell points exceed the cost. For example, 150 points
                // against a cost of 100 gives 1.5.
                return ((float)SpellPoints) / ((float)levelUpCost);
            }

            return 0;
        }

        public int GetMaxLevel()
        {
            return SpellDefinition.Category.GetMaxSpellLevel();
        }

        /// <summary>
        /// true if max level is reached or on inventory spell which would get activated it will overshoot the max level with active spells
        /// </summary>
        public bool IsInventoryFull()
        {
            int spellPointCount = SpellPoints;

            //additional spells can be collected until last possible level
            for (int i = Math.Max(0, Level - 1); i < GetMaxLevel() - 1; ++i)
            {
                spellPointCount -= SpellDefinition.Category.UpgradeCosts[i].SpellPoints;
                if (spellPointCount < 0)
                {
                    return false;
                }
            }

            spellPointCount -= SpellDefinition.Category.BackupInventorySize;

            return spellPointCount >= 0;
        }

        /// <summary>
        /// Gets the level of this spell if every spell point is invested in this spell
        /// </summary>
        public int GetTheoreticalLevel()
        {
            if (IsLocked())
            {
                return 0;
            }

            int theoreticalSpellPoints = SpellPoints;
            int theoreticalLevel = Level;

            int maxSpellLevel = GetMaxLevel();

            // The loop stops at the cost the points cannot pay, so a level is counted once its
            // cost is paid in full, exactly or with points left. For example, 30 points with costs
            // 10 and 20 give Level+2, and 25 points give Level+1.
            for (; theoreticalLevel < maxSpellLevel; theoreticalLevel++)
            {
                // GetUpgradeCost(level) returns null when the level is 0 or beyond the cost table.
                // A level below 1 here would throw, because the cost would be null.
                int cost = GetUpgradeCost(theoreticalLevel).SpellPoints;

                theoreticalSpellPoints -= cost;

                if (theoreticalSpellPoints < 0)
                {
                    break;
                }
            }

            return theoreticalLevel;
        }

        /// <summary>
        /// Invests the needed spell points for an upgrade and increases the level. 
        /// </summary>
        public void UpgradeSpell()
        {
            // The caller must check IsUpgradeable first. Without a next level the cost is null and
            // this throws.
            SpellUpgradeCost upgradeCost = GetUpgradeCost();
            PaidSpellPoints += upgradeCost.SpellPoints;
            SpellPoints -= upgradeCost.SpellPoints;

            Level++;
        }

        public ObscuredInt GetCalculatedPower()
        {
            return SpellDefinition.GetCalculatedPower(Level);
        }

        public bool Equals(ISpellCard other)
        {
            return (int)SpellDefinition.Id == (int)other.SpellDefinition.Id;
        }

        public ESpellUnlockStates GetUnlockState()
        {
            if (IsLocked())
            {
                if (SpellSlotDefinition.Status == ESpellSlotState.RELEASED)
                {
                    if (IsUnlockable())
                    {
                        return ESpellUnlockStates.Unlockable;
                    }
                    return ESpellUnlockStates.NotUnlockable;
                }
                else
                {
                    return ESpellUnlockStates.NotReleased;
                }
            }
            else if (IsActivated)
            {
                return ESpellUnlockStates.Active;
            }
            else
            {
                return ESpellUnlockStates.Unlocked;
            }
        }

        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SpellVO));

        public class Serializer : ISerializer<SpellVO>
        {
            private readonly SpellTreeDefinition spellTreeDefinition;

            public Serializer(SpellTreeDefinition spellTreeDefinition)
            {
                this.spellTreeDefinition = spellTreeDefinition;
            }

            /// <summary>
            /// Format: the slot definition id, then PaidSpellPoints, SpellPoints, Level and
            /// SlotIndex, each as int32. Id is not written.
            /// </summary>
            public void Serialize(BinaryWriter writer, SpellVO value)
            {
                writer.Write((int)value.SpellSlotDefinitionId);

                writer.Write((int)value.PaidSpellPoints);
                writer.Write((int)value.SpellPoints);
                writer.Write((int)value.Level);
                writer.Write((int)value.SlotIndex);
            }

            public SpellVO Deserialize(BinaryReader reader)
            {
                int spellId = reader.ReadInt32();

                SpellTreeSpell spellSlot = null;

                if (spellTreeDefinition != null)
                {
                    spellSlot = spellTreeDefinition.GetSpellTreeSpell(spellId);
                }

                if (spellSlot == null)
                {
                    Debug.LogWarning("Spell was deleted and does not exist anymore!");

                    // The four int32 fields are read and thrown away so the reader stays on the
                    // next record. Changing the field count must change this in step.
                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt32();
                    return null;
                }

                // The fields must be read in the same order they were written.
                return new SpellVO("", spellSlot)
                {
                    PaidSpellPoints = reader.ReadInt32(),
                    SpellPoints = reader.ReadInt32(),
                    Level = reader.ReadInt32(),
                    SlotIndex = reader.ReadInt32()
                };
            }
        }
    }
}
