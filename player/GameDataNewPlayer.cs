// The start: what the backend stand-in gives a new account, taken from the game's data (UserDefinition).
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Definitions;
using SuperSpellSaga.Backend;

public static partial class GameData
{
    /// <summary>
    /// The new account's start values from the database's user setup: currencies, the start hero
    /// with its default skin and spell tree (and that tree's spells), the start area with its first stage, the start emotes.
    /// </summary>
    public static NewPlayerSetup NewPlayerSetup()
    {
        UserDefinition user = Asset<GameDatabase>("GameDatabase").UserSetup;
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
        return setup;
    }
}
