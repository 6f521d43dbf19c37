/*
 * Builds a Reward for debugging from an inspector-editable RewardConfig and alters the current
 * user's heroes, spells and skins so that they match the entries it lists. Create starts with an
 * empty Reward, then appends entries in a fixed order: currency, heroes, skins, spells, keys.
 * Heroes are read from GlobalContext's IGameState user, not from the profile argument. When there
 * are too few candidates, the hero and spell steps log and skip, and the skin loops end early, so
 * the result can hold fewer entries than requested. Random choices use UnityEngine.Random.
 */
namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards.Debugging {
    using Features.Characters.Models;
    using Features.LocalPlayer.Models;
    using Features.MetaLoop.Main.Tabs;
    using Features.SpellSystem.EffectSystem.VOs;
    using Features.SpellSystem.VOs;
    using Meta.Definitions;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DummyRewardCreator {
        /// <summary>
        /// Serializable so that it can be filled in through the Unity inspector; the Header
        /// attributes group the fields there.
        /// </summary>
        [Serializable]
        public class RewardConfig {
            [UnityEngine.Header("Setup")]
            public RewardDefinition RewardDefinition;
            public EConditionType ConditionType;
            public int SupportHeroes;

            [UnityEngine.Header("Rewards")]
            public int HeroKeys;
            public CurrencyConfig Currency;
            public HeroConfig Heroes;
            public SkinConfig Skins;
            public SpellConfig Spells;
        }

        [Serializable]
        public class CurrencyConfig {
            public int SoftCurrency;
            public int HardCurrency;
            public int StagePoints;
            public int Credits;
            public int UnlockTokens;
        }

        [Serializable]
        public class HeroConfig {
            public int UnlockingHeroes;
            public int UnlockedHeroes;
        }

        [Serializable]
        public class SkinConfig {
            public int SkinFragments;
            public int UnlockedSkins;
            public int DiscoveredSkins;
        }

        [Serializable]
        public class SpellConfig {
            public int Spells;
            public int SpellPoints;
            public int NewSpells;
            public int NewSpellPoints;
            public bool AllowSpellConversion;
        }

        public static Reward Create(RewardConfig config, User profile) {
            // A missing RewardDefinition gives an id of -1. Both snapshots are built from the
            // profile before any of the Add methods below change heroes, spells or skins.
            var reward = new Reward(config.RewardDefinition?.Id ?? -1, config.ConditionType, new PlayerProfileSnapshot(profile), new PlayerProfileSnapshot(profile), Array.Empty<RewardDetail>());
            AddCurrencyRewards(config.Currency, reward.Rewards);
            AddHeroRewards(config.Heroes, reward.Rewards);
            AddSkinRewards(config.Skins, reward.Rewards);
            AddSpellRewards(config.Spells, reward.Rewards);
            AddKeyRewards(config.HeroKeys, reward.Rewards);
            return reward;
        }

        /// <summary>
        /// Adds one HeroKeysReward per key. Each picks a random hero and an integer amount from
        /// Range(1, 5), which is 1 to 4. When keys is above zero, at least one hero is required.
        /// </summary>
        private static void AddKeyRewards(int keys, List<IReward> rewards) {
            var heroes = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes();
            for(int iKeys = 0; iKeys < keys; ++iKeys) {
                Hero randomHero = heroes[UnityEngine.Random.Range(0, heroes.Count)];
                rewards.Add(new HeroKeysReward() {
                    Hero = randomHero,
                    Amount = UnityEngine.Random.Range(1, 5)
                });
            }
        }

        /// <summary>
        /// Pools the spells of every hero. The NewSpells entries are taken first, then the Spells
        /// entries, and each chosen spell is removed from the pool so that the second loop cannot
        /// reuse it. Selection uses FindIndex, so it takes the first match in hero order rather
        /// than a random spell.
        /// </summary>
        private static void AddSpellRewards(SpellConfig config, List<IReward> rewards) {
            List<Hero> heroes = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes();
            List<SpellVO> spellList = new List<SpellVO>();
            foreach(Hero hero in heroes) {
                spellList.AddRange(hero.SpellTree.SpellList);
            }

            for(int i = 0; i < config.NewSpells; ++i) {
                int spellIndex = spellList.FindIndex((spellEntry) => spellEntry.SpellSlotDefinition.DefaultSlotIndex < 0);
                if(spellIndex == -1) {
                    UnityEngine.Debug.Log("All spells used already :(");
                    continue;
                }

                var spell = spellList[spellIndex];
                spellList.RemoveAt(spellIndex);
                // Resets the paid points and stores NewSpellPoints as the spell's points; the
                // reward is marked as not convertible.
                spell.PaidSpellPoints = 0;
                spell.SpellPoints = config.NewSpellPoints;

                rewards.Add(new SpellPointsReward() { Hero = spell.Owner.Owner, Spell = spell, SpellPoints = config.NewSpellPoints, IsConvertible = false });
            }

            for(int spellPointCounter = 0; spellPointCounter < config.Spells; ++spellPointCounter) {
                int spellIndex = spellList.FindIndex((spellEntry) => !spellEntry.IsLocked());
                if(spellIndex == -1) {
                    UnityEngine.Debug.Log("All spells used already :(");
                    continue;
                }

                var spell = spellList[spellIndex];
                spellList.RemoveAt(spellIndex);
                // The spell receives one point more than the reward reports; a SpellPoints value
                // of 5 stores 6 on the spell, while the reward says 5.
                spell.SpellPoints = 1 + config.SpellPoints;

                rewards.Add(new SpellPointsReward() { Hero = spell.Owner.Owner, Spell = spell, SpellPoints = config.SpellPoints, IsConvertible = config.AllowSpellConversion });
            }
        }

        /// <summary>
        /// Only positive amounts create an entry, in this order: soft currency, hard currency,
        /// credits, unlock tokens, stage points.
        /// </summary>
        private static void AddCurrencyRewards(CurrencyConfig config, List<IReward> rewards) {
            if(config.SoftCurrency > 0) {
                rewards.Add(new SimpleValueReward() { RewardType = ERewardType.SOFT_CURRENCY, WasExtendedMatchReward = false, Value = config.SoftCurrency });
            }

            if(config.HardCurrency > 0) {
                rewards.Add(new SimpleValueReward() { RewardType = ERewardType.HARD_CURRENCY, WasExtendedMatchReward = false, Value = config.HardCurrency });
            }

            if(config.Credits > 0) {
                rewards.Add(new SimpleValueReward() { RewardType = ERewardType.CREDITS, WasExtendedMatchReward = false, Value = config.Credits });
            }

            if(config.UnlockTokens > 0) {
                rewards.Add(new SimpleValueReward() { RewardType = ERewardType.UNLOCK_TOKENS, WasExtendedMatchReward = false, Value = config.UnlockTokens });
            }

            if(config.StagePoints > 0) {
                rewards.Add(new SimpleValueReward() { RewardType = ERewardType.STAGE_POINTS, WasExtendedMatchReward = false, Value = config.StagePoints });
            }
        }

        private static void AddHeroRewards(HeroConfig config, List<IReward> rewardList) {
            // Works on a copy so that shuffling and removing heroes leave the storage list
            // untouched. Both loops draw from this shrinking list, so a hero is never used twice.
            List<Hero> lockedHeroes = new List<Hero>(GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes());
            ListTools.Shuffle(lockedHeroes);

            for(int i = 0; i < config.UnlockingHeroes; ++i) {
                Hero unlockingHero = lockedHeroes.Find((heroInList) => heroInList.Definition.RunesToUnlock > 0);
                if(unlockingHero == null) {
                    UnityEngine.Debug.LogWarning("No unlockable hero found.");
                    continue;
                }
                lockedHeroes.Remove(unlockingHero);
                int totalRunesToUnlock = unlockingHero.Definition.RunesToUnlock;
                // Integer Range excludes its upper bound, so with RunesToUnlock at 10 the hero
                // gets 1 to 8 runes and stays short of unlocking.
                int rune = UnityEngine.Random.Range(1, totalRunesToUnlock - 1);

                unlockingHero.Level = 0;
                unlockingHero.Runes.Value = rune;

                rewardList.Add(new HeroRunesReward() { Hero = unlockingHero, Runes = rune });
            }

            for(int i = 0; i < config.UnlockedHeroes; ++i) {
                Hero unlockedHero = lockedHeroes.Find((heroInList) => heroInList.Definition.RunesToUnlock > 0);
                if(unlockedHero == null) {
                    UnityEngine.Debug.LogWarning("No unlockable hero found.");
                    continue;
                }
                lockedHeroes.Remove(unlockedHero);
                // The hero is set to level 1 with no runes left over, and the reward reports the
                // full RunesToUnlock.
                unlockedHero.Level = 1;
                unlockedHero.Runes.Value = 0;

                rewardList.Add(new HeroRunesReward() { Hero = unlockedHero, Runes = unlockedHero.Definition.RunesToUnlock });
            }
        }

        private static void AddSkinRewards(SkinConfig config, List<IReward> rewards) {
            // Collects every non-default skin across all heroes. Each loop picks a skin at random
            // and removes it, and stops early once none are left.
            var heroes = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes();
            var heroSkins = new List<HeroSkin>();
            foreach(var hero in heroes) {
                hero.SkinStorage.GetSkins(heroSkins, (skin) => !skin.IsDefaultSkin);
            }

            for(int i = 0;i < config.DiscoveredSkins && heroSkins.Count > 0;++i) {
                int index = UnityEngine.Random.Range(0, heroSkins.Count);
                HeroSkin skin = heroSkins[index];
                heroSkins.RemoveAt(index);
                skin.SetUnlocked(false);

                const int fragmentsMissing = 1;
                // With TotalFragments at 10, the skin stores 9 and the reward amount is 9, so
                // DiscoveredSkin in SkinFragmentReward reports true.
                skin.SetFragments(skin.TotalFragments - fragmentsMissing);

                rewards.Add(new SkinFragmentReward() { Skin = skin, Amount = skin.TotalFragments - fragmentsMissing });
            }

            for(int i = 0; i < config.UnlockedSkins && heroSkins.Count > 0; ++i) {
                int index = UnityEngine.Random.Range(0, heroSkins.Count);
                HeroSkin skin = heroSkins[index];
                heroSkins.RemoveAt(index);
                skin.SetUnlocked(true);
                // The skin is set to unlocked with zero stored fragments; the reward amount is
                // random from 1 to TotalFragments inclusive.
                skin.SetFragments(0);

                rewards.Add(new SkinFragmentReward() { Skin = skin, Amount = UnityEngine.Random.Range(1, skin.TotalFragments + 1) });
            }

            for(int i = 0; i < config.SkinFragments && heroSkins.Count > 0; ++i) {
                int index = UnityEngine.Random.Range(0, heroSkins.Count);
                HeroSkin skin = heroSkins[index];
                heroSkins.RemoveAt(index);
                skin.SetUnlocked(false);
                skin.SetFragments(skin.TotalFragments - 1);

                // With TotalFragments at 10, the skin stores 9 but the reward amount is 8, so
                // DiscoveredSkin reports false.
                rewards.Add(new SkinFragmentReward() { Skin = skin, Amount = skin.TotalFragments - 2 });
            }
        }
    }
}
