// The start: what the backend stand-in gives a new account, taken from the game's data (UserDefinition),
// and the game's data the stand-in reckons with (map slots, quest durations, spell upgrade costs, hero
// level-ups, spell point request sizes).
using System.Collections.Generic;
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
        GameDatabase database = Asset<GameDatabase>("GameDatabase");
        UserDefinition user = database.UserSetup;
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
        foreach (var emote in user.StartEmotes)
        {
            setup.Emotes.Add(emote.Id);
        }
        // The start tree's slots; those with a default slot start unlocked, as the game's spell tree shows them.
        foreach (var slot in user.StartHero.SpellTree.Spells)
        {
            setup.StartSpells.Add(new NewPlayerSetup.StartSpell
            {
                SpellSlotDefinitionId = slot.Id,
                SpellDefinitionId = slot.Spell.Id,
                SlotIndex = slot.DefaultSlotIndex,
                Level = slot.DefaultSlotIndex >= 0 ? (int)slot.Spell.StartLevel : 0
            });
        }

        // Each hero's level-ups and the upgrade costs of its spells' categories.
        foreach (var hero in database.CharacterDatabase.GetCharacters())
        {
            setup.HeroLevelXp[hero.Id] = hero.LevelDefinition.RequiredLevelXpAmount;
            foreach (var slot in hero.SpellTree.Spells)
            {
                setup.SpellUpgradeCosts[slot.Spell.Id] = slot.Spell.Category.UpgradeCosts.ConvertAll(cost =>
                    new NewPlayerSetup.UpgradeCost { SpellPoints = cost.SpellPoints, SoftCurrency = cost.SoftCurrency, XpForHero = cost.XpForHero });
            }
        }

        // Each area's stages with their map slots (the slot's unlock reward; a quest's hero slots
        // from its first hero slot list), and the spell point request size of each spell there.
        for (AreaDefinition area = database.FirstArea; area != null; area = area.NextArea)
        {
            Dictionary<int, int> sizes = new Dictionary<int, int>();
            setup.SpellPointRequestSizes[area.Id] = sizes;
            foreach (var hero in database.CharacterDatabase.GetCharacters())
            {
                foreach (var slot in hero.SpellTree.Spells)
                {
                    sizes[slot.Spell.Id] = area.SpellSharingDefinition != null ? area.SpellSharingDefinition.GetRequestSize(slot.Spell.Category) : 0;
                }
            }

            foreach (StageDefinition stage in area.Stages)
            {
                NewPlayerSetup.Stage entry = new NewPlayerSetup.Stage { AreaDefinitionId = area.Id };
                setup.Stages[stage.Id] = entry;
                foreach (MapSlotDefinition slot in stage.MapSlots)
                {
                    NewPlayerSetup.MapSlot mapSlot = new NewPlayerSetup.MapSlot { MapSlotDefinitionId = slot.Id };
                    RewardDefinition reward = slot.UnlockReward;
                    if (reward != null)
                    {
                        mapSlot.RewardDefinitionId = reward.Id;
                        mapSlot.Quest = reward.ConditionType == EConditionType.QUEST;
                        setup.RewardDurations[reward.Id] = reward.DurationInSeconds;
                        if (mapSlot.Quest && reward.QuestDetails != null && reward.QuestDetails.AvailableHeroSlots.Length > 0)
                        {
                            mapSlot.HeroSlots = reward.QuestDetails.AvailableHeroSlots[0].HeroSlots.ConvertAll(mana => mana != null ? (int)mana.Id : -1);
                        }
                    }
                    entry.MapSlots.Add(mapSlot);
                }
            }
        }
        return setup;
    }
}
