// The start: what the backend stand-in gives a new account, taken from the game's data (UserDefinition),
// and the game's data the stand-in reckons with (heroes and skins, the area and stage chain, map slots,
// rewards, shop packages, player stats, spell upgrade costs, hero level-ups, spell point request sizes).
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using SuperSpellSaga.Backend;

public static partial class GameData
{
    /// <summary>
    /// The new account's start values from the database's user setup: currencies, the start hero
    /// with its default skin and spell tree (and that tree's spells), the start area with its first stage, the start emotes.
    /// </summary>
    public static NewPlayerSetup NewPlayerSetup()
    {
        // Everything below reads from this one database object; AddReward loads it again by the
        // same name only to find the owner of a skin.
        GameDatabase database = Asset<GameDatabase>("GameDatabase");
        UserDefinition user = database.UserSetup;
        // The start hero needs a default skin and a spell tree, and the start area needs at least
        // one stage, because Stages[0] throws on an empty list.
        NewPlayerSetup setup = new NewPlayerSetup
        {
            SoftCurrency = user.StartSoftCurrency,
            HardCurrency = user.StartHardCurrency,
            Credits = user.StartCredits,
            UnlockTokens = user.StartUnlockTokens,
            RenamingTokens = user.StartRenamingTokens,
            HeroDefinitionId = user.StartHero.Id,
            SkinDefinitionId = user.StartHero.DefaultSkin.Id,
            SpellTreeDefinitionId = user.StartHero.SpellTree.Id,
            AreaDefinitionId = user.StartArea.Id,
            StageDefinitionId = user.StartArea.Stages[0].Id,
            LogLevel = (int)user.LogLevel
        };
        // Emotes holds only the start set, while AllEmotes, filled next, holds every emote in the
        // database, so an emote can be in the second without being in the first.
        foreach (var emote in user.StartEmotes)
        {
            setup.Emotes.Add(emote.Id);
        }
        foreach (var emote in database.EmoteDatabase.GetEmotes())
        {
            setup.AllEmotes.Add(emote.Id);
        }
        // The start tree's slots; those with a default slot start unlocked, as the game's spell tree shows them.
        foreach (var slot in user.StartHero.SpellTree.Spells)
        {
            // Example: a slot with DefaultSlotIndex 1 and a spell whose StartLevel is 1 gives
            // SlotIndex 1 and Level 1, while DefaultSlotIndex -1 gives Level 0 whatever the
            // StartLevel.
            setup.StartSpells.Add(new NewPlayerSetup.StartSpell
            {
                SpellSlotDefinitionId = slot.Id,
                SpellDefinitionId = slot.Spell.Id,
                SlotIndex = slot.DefaultSlotIndex,
                Level = slot.DefaultSlotIndex >= 0 ? (int)slot.Spell.StartLevel : 0
            });
        }

        foreach (var category in database.MatchCategoryDatabase.MatchCategoryDefinitions)
        {
            // The table is keyed by ranking, so a later category with the same ranking replaces
            // the earlier minimum.
            setup.RankMinElo[category.Ranking] = category.MinElo;
        }

        // Each hero's level-ups and the upgrade costs of its spells' categories; the playable
        // heroes with their spell tree slots and skins.
        foreach (var hero in database.CharacterDatabase.GetCharacters())
        {
            // This runs for every character, NPC and dev characters included, because the skip
            // below comes after these tables.
            setup.HeroLevelXp[hero.Id] = hero.LevelDefinition.RequiredLevelXpAmount;
            foreach (var slot in hero.SpellTree.Spells)
            {
                // A spell in several trees is written more than once from the same category, so
                // the last write leaves the same costs.
                setup.SpellUpgradeCosts[slot.Spell.Id] = slot.Spell.Category.UpgradeCosts.ConvertAll(cost =>
                    new NewPlayerSetup.UpgradeCost { SpellPoints = cost.SpellPoints, SoftCurrency = cost.SoftCurrency, XpForHero = cost.XpForHero });
                foreach (var cost in slot.Spell.Category.UpgradeCosts)
                {
                    // CheatAmount keeps only the largest price per currency name, so after all the
                    // loops softCurrency holds the single highest cost seen anywhere.
                    CheatAmount(setup, "softCurrency", cost.SoftCurrency);
                }
                setup.SpellUnlockCosts[slot.Spell.Id] = slot.Spell.Category.SpellUnlockCosts;
                foreach (int cost in slot.Spell.Category.SpellUnlockCosts)
                {
                    CheatAmount(setup, "unlockTokens", cost);
                }
            }
            // Only playable characters get a Heroes entry, spells and skins; NPC and dev
            // characters stop here.
            if ((bool)hero.IsNpc || hero.IsDevCharacter)
            {
                continue;
            }

            // The entry is stored in Heroes first and then filled through the same reference, so
            // the spells and skins added below end up in setup.Heroes.
            NewPlayerSetup.Hero entry = new NewPlayerSetup.Hero { DefaultSkinId = hero.DefaultSkin.Id, SpellTreeDefinitionId = hero.SpellTree.Id, RunesToUnlock = hero.RunesToUnlock };
            setup.Heroes[hero.Id] = entry;
            // Example: heroes needing 0, 30 and 50 runes leave CheatRunes at 50.
            setup.CheatRunes = Math.Max(setup.CheatRunes, (int)hero.RunesToUnlock);
            foreach (var slot in hero.SpellTree.Spells)
            {
                entry.Spells.Add(new NewPlayerSetup.StartSpell
                {
                    SpellSlotDefinitionId = slot.Id,
                    SpellDefinitionId = slot.Spell.Id,
                    SlotIndex = slot.DefaultSlotIndex,
                    Level = slot.DefaultSlotIndex >= 0 ? (int)slot.Spell.StartLevel : 0
                });
            }
            foreach (var skin in hero.Skins)
            {
                entry.Skins[skin.Id] = new NewPlayerSetup.Skin { PricePerFragment = skin.PricePerFragment, RequiredFragments = skin.RequiredFragments };
                // The whole skin price counts here: 20 per fragment times 10 fragments gives 200
                // credits, and the largest total across all skins is kept.
                CheatAmount(setup, "credits", skin.PricePerFragment * skin.RequiredFragments);
            }
        }

        // The game's own win-count and idle-reward rules; the stacks are those User gives its
        // IdleRewardStorage (a User needs the running contexts, which are not there yet).
        setup.WinCountRequiredWins = WinCountRewardHelper.RequiredWinCount;
        setup.WinCountCooldown = WinCountRewardHelper.CooldownDuration;
        setup.IdleRewardMaxStacks = 2;
        setup.ClanCreationCost = user.ClanCreationCost;
        // The quest ad bonus is an AdService's answer, which reads none of its state (an AdService needs the running contexts).
        setup.QuestAdBonus = ((Assets._SuperSpellSaga.Scripts.Features.Ads.Services.AdService)System.Runtime.CompilerServices.RuntimeHelpers
            .GetUninitializedObject(typeof(Assets._SuperSpellSaga.Scripts.Features.Ads.Services.AdService))).GetQuestAdBonus();
        // The support slot bonus is taken at argument 1 and stored as QuestSupportBonusPerLevel.
        setup.QuestSupportBonusPerLevel = Assets._SuperSpellSaga.Scripts.SuperSpellTypes.GetSupportSlotBonus(1);
        // STAGE_POINTS is a private constant, so it is read by reflection; GetRawConstantValue
        // returns the compiled value, and the cast needs an int constant. If the field is renamed
        // or removed, GetField returns null and this line throws.
        setup.MatchStagePoints = (int)typeof(Assets._SuperSpellSaga.Scripts.Network.Requests.GetMatchRewardRequestResponseCreator)
            .GetField("STAGE_POINTS", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetRawConstantValue();
        // Stats are keyed by the enum name of the stat type.
        foreach (var stat in database.AchievementDatabase.PlayerStats)
        {
            NewPlayerSetup.PlayerStat entry = new NewPlayerSetup.PlayerStat { InitValue = stat.InitValue };
            setup.PlayerStats[stat.Type.ToString()] = entry;
            foreach (var milestone in stat.MileStones)
            {
                entry.MilestoneCounters.Add(milestone.RequiredCounter);
                // The two lists stay index-aligned: a milestone without a reward still adds -1, so
                // MilestoneRewards[i] belongs to MilestoneCounters[i].
                entry.MilestoneRewards.Add(milestone.Reward != null ? AddReward(setup, milestone.Reward) : -1);
            }
        }
        setup.FirstAreaId = database.FirstArea.Id;
        // Every package and reward of the database too: a special offer's package and a season's
        // end reward are in no area's lists.
        database.ShopDatabase.ShopPacks.ForEach(package => AddShopPackage(setup, package));
        database.RewardDefinitions.ForEach(reward => AddReward(setup, reward));

        // Each area's stages with their map slots (the slot's unlock reward; a quest's hero slots
        // from its first hero slot list), and the spell point request size of each spell there.
        for (AreaDefinition area = database.FirstArea; area != null; area = area.NextArea)
        {
            // Areas are visited along the NextArea chain starting at FirstArea, so an area off
            // that chain gets no entry, stages or request sizes; -1 marks a missing next area or
            // package.
            NewPlayerSetup.Area areaEntry = new NewPlayerSetup.Area
            {
                NextAreaId = area.NextArea != null ? area.NextArea.Id : -1,
                IdleRewardPackageId = area.IdleRewardPackage != null ? AddShopPackage(setup, area.IdleRewardPackage) : -1,
                HeroKeysPackageId = area.FreeHeroKeysPackage != null ? AddShopPackage(setup, area.FreeHeroKeysPackage) : -1,
                Endgame = area.IsEndgame()
            };
            setup.Areas[area.Id] = areaEntry;
            // RewardIds keeps the area's reward order; AddReward returns the id whether or not the
            // reward was already registered.
            area.Rewards.ForEach(reward => areaEntry.RewardIds.Add(AddReward(setup, reward)));
            area.ShopPackages.ForEach(package => AddShopPackage(setup, package));
            area.IAPPackages.ForEach(package => AddShopPackage(setup, package));
            // Every spell of every character gets a size in every area, 0 when the area has no
            // spell sharing definition. A spell in several trees is set again to the same value,
            // which depends on its category.
            Dictionary<int, int> sizes = new Dictionary<int, int>();
            setup.SpellPointRequestSizes[area.Id] = sizes;
            foreach (var hero in database.CharacterDatabase.GetCharacters())
            {
                foreach (var slot in hero.SpellTree.Spells)
                {
                    sizes[slot.Spell.Id] = area.SpellSharingDefinition != null ? area.SpellSharingDefinition.GetRequestSize(slot.Spell.Category) : 0;
                }
            }

            // StageIds follow the order of the area's stage list.
            foreach (StageDefinition stage in area.Stages)
            {
                NewPlayerSetup.Stage entry = new NewPlayerSetup.Stage { AreaDefinitionId = area.Id, Points = stage.Points };
                setup.Stages[stage.Id] = entry;
                areaEntry.StageIds.Add(stage.Id);
                foreach (MapSlotDefinition slot in stage.MapSlots)
                {
                    NewPlayerSetup.MapSlot mapSlot = new NewPlayerSetup.MapSlot { MapSlotDefinitionId = slot.Id, AcceptsAdChests = slot.AcceptAdChests };
                    RewardDefinition reward = slot.UnlockReward;
                    if (reward != null)
                    {
                        // A map slot's reward also lands in Rewards through AddReward, and its
                        // duration goes into RewardDurations under the reward id.
                        mapSlot.RewardDefinitionId = AddReward(setup, reward);
                        mapSlot.Quest = reward.ConditionType == EConditionType.QUEST;
                        setup.RewardDurations[reward.Id] = reward.DurationInSeconds;
                        if (mapSlot.Quest && reward.QuestDetails != null && reward.QuestDetails.AvailableHeroSlots.Length > 0)
                        {
                            // Only the first hero slot list is used; an empty slot becomes -1, so
                            // the slot positions are kept.
                            mapSlot.HeroSlots = reward.QuestDetails.AvailableHeroSlots[0].HeroSlots.ConvertAll(mana => mana != null ? (int)mana.Id : -1);
                        }
                    }
                    entry.MapSlots.Add(mapSlot);
                }
            }
        }
        return setup;
    }

    /// <summary>
    /// The reward in the stand-in's terms (once per id); answers its id.
    /// </summary>
    private static int AddReward(NewPlayerSetup setup, RewardDefinition reward)
    {
        // An id that is already registered returns at once, so shared and nested rewards are built
        // only once. The entry is stored before its items are walked, so a reward that contains
        // itself stops here instead of recursing forever.
        if (setup.Rewards.ContainsKey(reward.Id))
        {
            return reward.Id;
        }

        // Missing detail blocks give 0, or null for the level deltas; OpponentLevelDeltas holds
        // [minimal, maximal].
        NewPlayerSetup.Reward entry = new NewPlayerSetup.Reward
        {
            ConditionType = reward.ConditionType.ToString(),
            Duration = reward.DurationInSeconds,
            Weight = reward.Weight,
            ParallelQuestPrice = reward.QuestDetails != null ? (int)reward.QuestDetails.StartParalellPrice : 0,
            FriendBonusMinScore = reward.FriendBonusDetails != null ? (int)reward.FriendBonusDetails.MinScore : 0,
            OpponentLevelDeltas = reward.OpponentRewardDetails != null ? new[] { reward.OpponentRewardDetails.MinimalLevelDelta, reward.OpponentRewardDetails.MaximalLevelDelta } : null
        };
        setup.Rewards[reward.Id] = entry;
        if (reward.QuestDetails != null)
        {
            if (reward.QuestDetails.AvailableHeroSlots.Length > 0)
            {
                // As with map slots, only the first hero slot list is kept, and an empty slot
                // becomes -1.
                entry.HeroSlots = reward.QuestDetails.AvailableHeroSlots[0].HeroSlots.ConvertAll(mana => mana != null ? (int)mana.Id : -1);
            }
            // Both the total skip price and the parallel start price feed the hardCurrency
            // maximum.
            CheatAmount(setup, "hardCurrency", (int)reward.QuestDetails.TotalSkipPrice);
            CheatAmount(setup, "hardCurrency", entry.ParallelQuestPrice);
        }
        // A null RewardList, like a null DefinedRewards below, is treated as empty.
        foreach (RewardPair pair in reward.RewardList ?? new List<RewardPair>())
        {
            // Convertible comes from the reward as a whole and is copied onto each of its items.
            NewPlayerSetup.RewardItem item = new NewPlayerSetup.RewardItem { Type = pair.RewardType.ToString(), Min = pair.MinValue, Max = pair.MaxValue, Chance = pair.Chance,
                Convertible = reward.SpellpointRewardDetails != null && reward.SpellpointRewardDetails.ConversionAllowed };
            entry.Items.Add(item);
            foreach (DefinedReward defined in pair.DefinedRewards ?? new List<DefinedReward>())
            {
                // For definitions of other types Kind stays unset, but the id and weight are still
                // kept.
                NewPlayerSetup.Defined named = new NewPlayerSetup.Defined { Id = defined.Definition.Id, Weight = defined.Weight };
                switch (defined.Definition)
                {
                    case CharacterDefinition _:
                        named.Kind = "Hero";
                        break;
                    case SpellDefinition _:
                        named.Kind = "Spell";
                        break;
                    case SkinDefinition skin:
                        named.Kind = "Skin";
                        // The owner is the first character whose skin list contains this skin, or
                        // -1 when none does.
                        CharacterDefinition owner = Asset<GameDatabase>("GameDatabase").CharacterDatabase.GetCharacters().FirstOrDefault(hero => hero.Skins.Contains(skin));
                        named.HeroId = owner != null ? (int)owner.Id : -1;
                        break;
                    case RewardDefinition nested:
                        named.Kind = "Reward";
                        // The nested reward is registered so the Defined entry can refer to it by
                        // id.
                        AddReward(setup, nested);
                        break;
                }
                item.Defined.Add(named);
            }
        }
        return reward.Id;
    }

    /// <summary>
    /// The package in the stand-in's terms; answers its id.
    /// </summary>
    private static int AddShopPackage(NewPlayerSetup setup, ShopPackageDefinition package)
    {
        // There is no check for ids already seen, so a package reached from several lists is
        // rebuilt and its entry overwritten with equal values. Its reward is still built only
        // once, and repeats leave the CheatAmount maximum unchanged.
        setup.ShopPackages[package.Id] = new NewPlayerSetup.ShopPackage
        {
            Type = package.Type.ToString(),
            PaymentType = package.Cost.PaymentType.ToString(),
            Amount = package.Cost.Amount,
            RewardDefinitionId = package.Reward != null ? AddReward(setup, package.Reward) : -1
        };
        // Only soft and hard currency prices feed CheatAmount; packages with other payment types
        // are stored but skipped here.
        if (package.Cost.PaymentType == EShopPaymentType.SoftCurrency || package.Cost.PaymentType == EShopPaymentType.HardCurrency)
        {
            CheatAmount(setup, package.Cost.PaymentType == EShopPaymentType.SoftCurrency ? "softCurrency" : "hardCurrency", package.Cost.Amount);
        }
        return package.Id;
    }

    private static void CheatAmount(NewPlayerSetup setup, string currency, int price)
    {
        int amount;
        // A missing key leaves amount at 0, so the first price seeds the entry, and prices at or
        // below 0 store 0. Example: 100 and then 40 under softCurrency leave 100.
        setup.CheatAmounts.TryGetValue(currency, out amount);
        setup.CheatAmounts[currency] = Math.Max(amount, price);
    }
}
