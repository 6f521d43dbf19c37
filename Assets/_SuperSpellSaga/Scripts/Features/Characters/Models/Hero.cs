/*
 * Models an owned hero: its character definition, progression (level, XP, Elo, highest rank),
 * runes, keys, spell tree and skins. Hero.Serializer writes a fixed record of nine ints followed
 * by the spell tree, and reading must consume that full layout even when the character no longer
 * exists. Each Hero builds a HeroSkinStorage that holds the default skin plus one HeroSkin per
 * skin definition and tracks the active one. Activating a different skin sends a backend request,
 * and every successful activation dispatches HeroUpdatedSignal. A hero at level 0 or below counts
 * as locked.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using UnityUtilities.Persistence.Serializers.api;
using Galbezo.Scripts.Logger;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Signals;
using Assets.GameToolBox.GameUtilities.Conditions.api;
using Assets.GameToolBox.GameUtilities.Conditions.impl;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Models
{
    /// <summary>
    /// Runtime state of one hero; Level, Xp, Elo and similar values are obscured ints, and explicit
    /// int casts are used where a plain value is written or compared.
    /// </summary>
    public class Hero
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(Hero));

        /// <summary>
        /// Record layout: character id, active skin id, level, xp, elo, highest rank, runes, keys,
        /// spell unlock counter, then the spell tree; Id and SkillElo are not written.
        /// </summary>
        public class Serializer : ISerializer<Hero>
        {
            private readonly SpellTreeVO.Serializer spellTreeSerializer;
            private readonly CharacterDatabase characterDatabase;

            public Serializer()
            {
                this.spellTreeSerializer = new SpellTreeVO.Serializer();
                // The database is fetched once here, so GameDatabaseModel must already be
                // registered in GlobalContext when a serializer is constructed.
                this.characterDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database.CharacterDatabase;
            }

            public void Serialize(BinaryWriter writer, Hero value)
            {
                writer.Write((int)value.Definition.Id);
                writer.Write(value.ActiveSkin.Id);

                writer.Write((int)value.Level);
                writer.Write((int)value.Xp);
                writer.Write((int)value.Elo);
                writer.Write((int)value.HighestReachedRank);
                writer.Write(value.Runes.Value);
                writer.Write((int)value.Keys);
                writer.Write((int)value.SpellUnlockCounter);

                this.spellTreeSerializer.Serialize(writer, value.SpellTree);
            }

            public Hero Deserialize(BinaryReader reader)
            {
                // The character id is read alone first so a removed character can be detected
                // before the rest of the record is interpreted.
                ObscuredInt characterId = reader.ReadInt32();
                CharacterDefinition characterDefinition = characterDatabase.GetCharacter(characterId);
                if (characterDefinition == null)
                {
                    LOGGER.LogWarning("Character was deleted!");
                    // The eight ints after the id are read and discarded along with the spell tree
                    // so the stream stays aligned for the next record; callers receive null for
                    // this hero.
                    for (int i = 0; i < 8; i++)
                        reader.ReadInt32();
                    spellTreeSerializer.Deserialize(reader);
                    return null;
                }

                ObscuredInt activeSkinId = reader.ReadInt32();
                ObscuredInt level = reader.ReadInt32();
                ObscuredInt xp = reader.ReadInt32();
                ObscuredInt elo = reader.ReadInt32();
                ObscuredInt highestReachedRank = reader.ReadInt32();
                ObscuredInt runes = reader.ReadInt32();
                ObscuredInt keys = reader.ReadInt32();
                ObscuredInt spellUnlockCounter = reader.ReadInt32();

                Hero hero = null;
                SpellTreeVO spellTreeVo = spellTreeSerializer.Deserialize(reader);
                // A missing tree, or one whose definition id differs from the character's current
                // tree, yields a fresh level-1 hero with a new tree; all stored progression,
                // including the active skin, is dropped.
                if (spellTreeVo == null || spellTreeVo.SpellTreeDefinition.Id != characterDefinition.SpellTree.Id)
                {
                    LOGGER.LogError("Spell Tree was deleted or changed!");
                    hero = new Hero("", characterDefinition);
                }
                else
                {
                    // Restored heroes always get an empty Id, because Id is not part of the
                    // record.
                    hero = new Hero("", characterDefinition, spellTreeVo);
                    hero.Level = level;
                    hero.Xp = xp;
                    hero.Elo = elo;
                    hero.HighestReachedRank = highestReachedRank;
                    hero.Runes.Value = runes;
                    hero.Keys = keys;
                    hero.SpellUnlockCounter = spellUnlockCounter;
                    // The storage was just built, so only the default skin is unlocked here; a
                    // stored non-default skin id leaves the default active, while the default id
                    // succeeds and dispatches HeroUpdatedSignal during loading.
                    hero.SkinStorage.SetActiveSkin(activeSkinId);
                }
                // Done in both branches so the spell tree always refers back to the hero that
                // holds it.
                hero.SpellTree.Owner = hero;

                return hero;
            }
        }

        /// <summary>
        /// Set to "StartHero" for the roster's start hero and to an empty string elsewhere in the
        /// shown code; HeroSkin equality and hashing depend on it.
        /// </summary>
        public ObscuredString Id { get; set; }

        public CharacterDefinition Definition { get; private set; }

        /// <summary>
        /// Created in the constructor and never replaced, so skins stay bound to this hero
        /// instance.
        /// </summary>
        public readonly HeroSkinStorage SkinStorage;

        public HeroSkin ActiveSkin { get { return SkinStorage.ActiveSkin; } }

        public SpellTreeVO SpellTree { get; set; }

        public ObscuredInt Level { get; set; }
        public ObscuredInt Xp { get; set; }

        public ObscuredInt Elo { get; set; }

        /// <summary>
        /// Kept only in memory; the serializer does not store it.
        /// </summary>
        public ObscuredInt SkillElo { get; set; }

        /// <summary>
        /// All-time highest ranking category the player has reached.
        /// </summary>
        public ObscuredInt HighestReachedRank { get; set; }

        /// <summary>
        /// Observable so listeners can react to rune changes; compared against RequiredRunes for
        /// unlock progress.
        /// </summary>
        public Assets._SuperSpellSaga.Scripts.Features.Observable.Observable<int> Runes { get; set; }

        public ObscuredInt RequiredRunes => Definition.RunesToUnlock;

        public ObscuredInt SpellUnlockCounter { get; set; }

        /// <summary>
        /// Example: 30 of 120 runes gives 0.25. A definition needing 0 runes reports 1, and the
        /// value is not clamped, so surplus runes exceed 1.
        /// </summary>
        public ObscuredFloat UnlockProgress => RequiredRunes > 0 ? (float) Runes.Value / RequiredRunes : 1f;

        /// <summary>
        /// Looked up in the global game state on every read instead of being stored on the hero.
        /// </summary>
        public MapReward RunningQuest => GlobalContext.GetModel<IGameState>().User.GetRunningQuest(this);

        public ObscuredInt Keys { get; set; }

        public ObscuredInt HealthPoints => Definition.GetHealthPoints((int)Level);

        /// <summary>
        /// The cap is the threshold count plus one; at that level GetRequiredXp returns 0.
        /// </summary>
        public bool IsMaxLevel => Level >= Definition.LevelDefinition.MaximalCharacterLevel;

        /// <summary>
        /// At max level the requirement is 0, so this is true for any non-negative Xp.
        /// </summary>
        public bool HasEnougXpForUpgrade => Xp >= GetRequiredXpForLevelUp();

        /// <summary>
        /// Reference comparison, so a deserialized copy of the active hero does not count as
        /// active.
        /// </summary>
        public bool IsActive => GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero == this;

        /// <summary>
        /// Derived from the current Elo through the match category table, independent of
        /// HighestReachedRank.
        /// </summary>
        public int Rank => GlobalContext.GetModel<GameDatabaseModel>().Database.MatchCategoryDatabase.GetMatchCategory(Elo).Ranking;

        /// <summary>
        /// Builds a fresh spell tree from the definition's tree template.
        /// </summary>
        public Hero(string id, CharacterDefinition definition) : this(id, definition, new SpellTreeVO(definition.SpellTree)) { }

        /// <summary>
        /// Level starts at 1 and other counters at their defaults. SkinStorage is created last
        /// because its constructor reads Definition.
        /// </summary>
        public Hero(string id, CharacterDefinition definition, SpellTreeVO spellTree)
        {
            Id = id;
            Definition = definition;
            Level = 1;
            Runes = new Assets._SuperSpellSaga.Scripts.Features.Observable.Observable<int>();

            SpellTree = spellTree;
            SkinStorage = new HeroSkinStorage(this);
        }

        public ObscuredInt GetRequiredXpForLevelUp()
        {
            return Definition.LevelDefinition.GetRequiredXp(Level);
        }

        /// <summary>
        /// Example: 40 XP against a requirement of 100 gives 0.4; max-level heroes always report 1.
        /// </summary>
        public float GetLevelProgress()
        {
            if (IsMaxLevel)
                return 1f;
            int requiredXpForLevelUp = GetRequiredXpForLevelUp();
            return (float) Xp / requiredXpForLevelUp;
        }

        /// <summary>
        /// XP is added even at max level, and at most one level is gained per call: at level 1
        /// needing 100, adding 250 gives level 2 with 150 XP left, even if that passes the next
        /// threshold.
        /// </summary>
        public void AddXp(int xp)
        {
            Xp += xp;
            if (IsMaxLevel) return;
            int requiredXpForLevelUp = GetRequiredXpForLevelUp();
            if (Xp >= requiredXpForLevelUp)
            {
                Xp -= requiredXpForLevelUp;
                Level++;
            }
        }

        /// <summary>
        /// CharacterDatabase creates not-yet-owned heroes at level 0, which this treats as locked.
        /// </summary>
        public bool IsLocked()
        {
            return Level <= 0;
        }
    }

    /// <summary>
    /// Per-hero runtime state of one skin definition: unlocked flag, fragment count and visibility
    /// condition. Equality uses the skin id plus the owning hero's Id, so heroes that share an Id
    /// and a skin id produce equal skins.
    /// </summary>
    public class HeroSkin : System.IEquatable<HeroSkin>
    {
        public readonly SkinDefinition Definition;
        public readonly Hero Hero;

        /// <summary>
        /// Consulted only by IsVisibleForPlayer; it does not unlock the skin.
        /// </summary>
        private readonly ICondition unlockCondition;

        public int Id => Definition.Id;

        /// <summary>
        /// Compares ids rather than references, so an equivalent HeroSkin object also reads as
        /// active.
        /// </summary>
        public bool IsActive => Hero.ActiveSkin.Id == Definition.Id;

        public bool IsDefaultSkin => Hero.Definition.DefaultSkin.Id == Definition.Id;

        public bool IsUnlocked { get; private set; }

        public int Fragments { get; private set; }

        /// <summary>
        /// Example: 10 required and 7 owned gives 3. Unlocked skins report 0, and a surplus of
        /// fragments is floored at 0.
        /// </summary>
        public int RemainingFragments { get { return this.IsUnlocked ? 0 : Mathf.Max(0, this.Definition.RequiredFragments - this.Fragments); } }

        public int TotalFragments { get { return this.Definition.RequiredFragments; } }

        public int CreditsPerFragment { get { return this.Definition.PricePerFragment; } }

        /// <summary>
        /// Visible once the skin has any state other than NotFound, or, when NotFound, if the
        /// unlock condition is met.
        /// </summary>
        public bool IsVisibleForPlayer { get { return this.GetState() != ESkinStates.NotFound || this.unlockCondition.IsFullfilled(); } }

        public HeroSkin(SkinDefinition definition, Hero hero)
        {
            this.Hero = hero;
            this.Definition = definition;

            // Conditions are ORed, so any one of them satisfies it. With no conditions a constant
            // true is used, making such skins always visible.
            if (definition.UnlockConditions.Count > 0)
            {
                OrCondition condition = new OrCondition();
                // Each ConditionDefinition is cast to ICondition, so an entry that does not
                // implement it throws here.
                foreach (var unlockConditionDefinition in definition.UnlockConditions)
                    condition.Conditions.Add((ICondition)unlockConditionDefinition);

                this.unlockCondition = condition;
            }
            else
                unlockCondition = new BoolCondition(true);
        }

        /// <summary>
        /// Succeeds only for an unlocked skin belonging to the storage's owner; see
        /// HeroSkinStorage.SetActiveSkin.
        /// </summary>
        public bool ActivateSkin()
        {
            return this.Hero.SkinStorage.SetActiveSkin(this);
        }

        public void SetUnlocked(bool isUnlocked)
        {
            this.IsUnlocked = isUnlocked;
        }

        public void SetFragments(int fragments)
        {
            this.Fragments = fragments;
        }

        /// <summary>
        /// Checks run in a fixed order: a locked hero hides every skin, the active skin is Active,
        /// an unlocked one is Unlocked, one with fragments is Locked, and anything else is
        /// NotFound.
        /// </summary>
        public ESkinStates GetState()
        {
            if (this.Hero.IsLocked())
            {
                return ESkinStates.NotFound;
            }

            if (!this.IsActive)
            {
                if (!this.IsUnlocked)
                {
                    if (this.Fragments <= 0)
                        return ESkinStates.NotFound;

                    return ESkinStates.Locked;
                }

                return ESkinStates.Unlocked;
            }

            return ESkinStates.Active;
        }

        public bool CanFragmentBePurchased()
        {
            return this.CanFragmentsBePurchased(1);
        }

        /// <summary>
        /// Example: 3 fragments at 50 credits each cost 150. Only Locked skins qualify, and the
        /// amount is not checked against RemainingFragments.
        /// </summary>
        public bool CanFragmentsBePurchased(int amount)
        {
            int totalCost = amount * this.CreditsPerFragment;
            return this.GetState() == ESkinStates.Locked && GlobalContext.GetModel<IGameState>().User.Credits >= totalCost;
        }

        public UISpineCharacter LoadUiPrefab()
        {
            return Definition.LoadUiPrefab();
        }

        public override bool Equals(object obj)
        {
            HeroSkin skin = obj as HeroSkin;
            // Skins are matched by type and then compared by skin id and hero Id.
            return skin != null && this.Equals(skin);
        }

        public bool Equals(HeroSkin other)
        {
            // Dereferences other directly, so calling this overload with null throws.
            return this.Id == other.Id && this.Hero.Id == other.Hero.Id;
        }

        public override int GetHashCode()
        {
            // Built from the same two ids as Equals, so equal skins hash alike.
            return this.Hero.Id.GetHashCode() + 10 * this.Definition.Id.GetHashCode();
        }
    }

    /// <summary>
    /// Holds one hero's skins, default skin first, then one per definition skin, and tracks which
    /// one is active.
    /// </summary>
    public class HeroSkinStorage
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(HeroSkinStorage));

        public readonly Hero Owner;

        public HeroSkin ActiveSkin { get; private set; }

        public readonly HeroSkin DefaultSkin;

        private readonly List<HeroSkin> skins;

        public HeroSkinStorage(Hero hero)
        {
            this.Owner = hero;

            // Capacity covers the definition's skins plus the default skin.
            this.skins = new List<HeroSkin>(hero.Definition.Skins.Count + 1);
            this.DefaultSkin = new HeroSkin(hero.Definition.DefaultSkin, hero);
            // The default skin starts unlocked and active, but SetData can later change its
            // unlocked flag.
            this.DefaultSkin.SetUnlocked(true);
            this.skins.Add(this.DefaultSkin);
            this.ActiveSkin = this.DefaultSkin;

            foreach (SkinDefinition skinDefinition in hero.Definition.Skins)
            {
                this.skins.Add(new HeroSkin(skinDefinition, hero));
            }
        }

        /// <summary>
        /// Compares by id, so the result is false whenever the active skin is the default.
        /// </summary>
        public bool IsUsingSkin()
        {
            return this.ActiveSkin.Id != this.DefaultSkin.Id;
        }

        public bool SetActiveSkin(int skinId)
        {
            // An unknown id resolves to null, which the overload rejects with false.
            return this.SetActiveSkin(GetSkin(skinId));
        }

        public bool SetActiveSkin(HeroSkin skin)
        {
            // Rejects null, still-locked skins and skins created for another hero instance.
            if (skin != null && skin.IsUnlocked && skin.Hero == this.Owner)
            {
                // Reference comparison against the currently active instance.
                var wasSkinChanged = this.ActiveSkin != skin;

                this.ActiveSkin = skin;

                // Only real changes reach the backend, while the signal is dispatched on every
                // successful call, including re-selecting the active skin.
                if (wasSkinChanged)
                {
                    SetHeroSkinRequest.SendRequest(skin, false)
                        .Then(() => { LOGGER.LogInfo("Skin of {0} updated to {1}", skin.Hero.Definition.Id, skin.Definition.Id); });
                }

                GlobalContext.GetSignal<HeroUpdatedSignal>().Dispatch(skin.Hero);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Ids come back in storage order, default skin first when unlocked.
        /// </summary>
        public List<int> GetUnlockedSkinIds()
        {
            List<int> unlockedIds = new List<int>();
            foreach (var skin in skins)
            {
                if (skin.IsUnlocked)
                    unlockedIds.Add(skin.Definition.Id);
            }
            return unlockedIds;
        }

        public void ForEach(System.Action<HeroSkin> functor)
        {
            foreach (var skin in skins)
                functor(skin);
        }

        /// <summary>
        /// One entry per skin, including skins with zero fragments.
        /// </summary>
        public List<BackendSkinIdFragmentPair> GetFragmentList()
        {
            List<BackendSkinIdFragmentPair> skinFragments = new List<BackendSkinIdFragmentPair>();
            foreach (var skin in skins)
            {
                skinFragments.Add(new BackendSkinIdFragmentPair()
                {
                    skinId = skin.Definition.Id,
                    fragments = skin.Fragments
                });
            }

            return skinFragments;
        }

        /// <summary>
        /// Appends without clearing the container first.
        /// </summary>
        public void GetSkins(List<HeroSkin> container)
        {
            container.AddRange(skins);
        }

        public void GetSkins(List<HeroSkin> container, System.Func<HeroSkin, bool> predicate)
        {
            foreach (var skin in skins)
            {
                if (predicate(skin))
                    container.Add(skin);
            }
        }

        /// <summary>
        /// Applies backend state. Unlock flags and fragments are reset for every skin first. The
        /// active skin is assigned directly, so no request or signal is sent and the chosen skin
        /// need not be unlocked.
        /// </summary>
        public void SetData(List<int> unlockedSkins, List<BackendSkinIdFragmentPair> fragmentEntries, int activeSkinId)
        {
            SetUnlockedSkins(unlockedSkins);
            SetFragments(fragmentEntries);

            //It's possible that the autoselected skinId is incorrect
            this.ActiveSkin = GetSkin(activeSkinId) ?? DefaultSkin;
        }

        /// <summary>
        /// Returns the first skin with this id, or null when none matches.
        /// </summary>
        public HeroSkin GetSkin(int skinId)
        {
            foreach (var skin in skins)
            {
                if (skin.Id == skinId)
                    return skin;
            }

            return null;
        }

        public bool IsSkinUnlocked(int skinId)
        {
            HeroSkin heroSkin = GetSkin(skinId);
            return heroSkin != null && heroSkin.IsUnlocked;
        }

        private void SetUnlockedSkins(List<int> skinIds)
        {
            foreach (var skin in skins)
            {
                // Overwrites every skin, the default included, so a list that omits the default id
                // marks it locked.
                skin.SetUnlocked(skinIds.Contains(skin.Id));
            }
        }

        private void SetFragments(List<BackendSkinIdFragmentPair> fragmentEntries)
        {
            foreach (var skin in skins)
            {
                // Skins with no entry get 0 fragments; if an id appears twice, the first entry
                // wins.
                var fragmentEntry = fragmentEntries.Find((entry) => entry.skinId == skin.Id);

                int skinFragments = fragmentEntry == null ? 0 : fragmentEntry.fragments;

                skin.SetFragments(skinFragments);
            }
        }
    }
}
