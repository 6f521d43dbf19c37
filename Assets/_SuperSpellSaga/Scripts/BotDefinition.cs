/*
 * Describes one computer opponent as a Unity asset: its stats, character, deck, handicap and
 * reactions. It also computes deck ratings from where each deck spell sits in the character's
 * spell tree. The static calculators take the bot whose deck and character they read.
 * GetRandomHeroSkin picks a skin, honouring the optional forced skin first.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.GameData.Bots;
using CodeStage.AntiCheat.ObscuredTypes;

[CreateAssetMenu(fileName = "Bot_", menuName = "SuperSpellSaga/Bots/Bot")]
public class BotDefinition : ADefinition
{
	[TextArea(3, 6)]
	public string Info;

	public ObscuredInt Hitpoints = 750;

    public ObscuredInt Elo = -1;

    public ObscuredInt DeckElo = -1;

    public ObscuredInt ManualMinDeckElo = 0;

    public ObscuredInt DeckAreaUnlockLevel = -1;

    public ObscuredBool IsArenaBot = false;

    [SerializeField]
    private ObscuredFloat chattiness = 1f;

    public CharacterDefinition BotCharacter;

    public BotHandicapDefinition Handicap;

    public SpellDefinition[] Deck;

    public BotDeckOptionsDefinition DeckOptions;

    public BotReactionDefinition[] Reactions;

    [SerializeField]
    [Tooltip("Used to force a skin")]
    private SkinDefinition skin;

    /// <summary>
    /// The larger of the calculated and the manual floor wins, so with the defaults of -1 and 0 the
    /// result is 0.
    /// </summary>
    public ObscuredInt GetDeckElo()
    {
        return Mathf.Max(DeckElo, ManualMinDeckElo);
    }

    public ObscuredFloat Chattiness { get { return chattiness; }}

    /// <summary>
    /// Order of choice: a forced skin, then the default skin when the character has no extra skins.
    /// Otherwise skins are drawn at random, without repeats, from the default plus the extras, and
    /// the first one marked for bot use is returned. If none is marked, the default is the
    /// fallback.
    /// </summary>
    public SkinDefinition GetRandomHeroSkin(bool isStrongBot)
    {
        if (skin != null)
        {
            return skin;
        }
        if (BotCharacter.Skins.Count == 0)
        {
            return BotCharacter.DefaultSkin;
        }
        List<SkinDefinition> skins = new List<SkinDefinition>(){BotCharacter.DefaultSkin};
        skins.AddRange(BotCharacter.Skins);
        var skinPool = new GameUtilities.Common.impl.Randomizer<SkinDefinition>(skins);
        while (skinPool.ItemCount > 0)
        {
            SkinDefinition skin = skinPool.GetRandomAndRemove();
            if (skin.IsUsedByBots)
            {
                return skin;
            }
        }
        return BotCharacter.DefaultSkin;
    }


    /// <summary>
    /// Returns the highest unlock level among the deck's spells. Because the result starts at 0, an
    /// empty deck or only non-positive levels gives 0.
    /// </summary>
    public static ObscuredInt CalculateDeckAreaUnlockLevel(BotDefinition bot)
    {
        int result = 0;
        foreach (SpellDefinition spellDefinition in bot.Deck)
        {
            ObscuredInt index = bot.BotCharacter.SpellTree.GetSpellUnlockLevel(spellDefinition);
            if (index > result)
            {
                result = index;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the highest spell rating in the deck, so a single spell above index 500 makes the
    /// whole deck 99999. An empty deck gives 0.
    /// </summary>
    public static ObscuredInt CalculateDeckElo(BotDefinition bot)
    {
        int result = 0;
        foreach (SpellDefinition spell in bot.Deck)
        {   
            result = System.Math.Max(result, GetSpellElo(bot, spell));
        }
        return result;
    }

    public static int GetSpellElo(BotDefinition bot, SpellDefinition spellDefinition)
    {
        ObscuredInt spellIndex = bot.BotCharacter.SpellTree.GetSpellIndex(spellDefinition);
        if (spellIndex > 500)
        {
            return 99999; // hack to always sort spells that "can't be unlocked" to the end of the list
        }
        // Worked example: index 10 gives raw 2, and 800 / 27 * 2 is about 59.26, rounded to 59, so
        // the result is 159. Index 35 gives raw 27 and a result of 900. Indices of 8 or less give
        // 0.
        int rawSpellElo = spellIndex - 8;
        if (rawSpellElo > 0)
        {
            const float EloRange = 800f;
            const int SpellCount = 27;
            int equalizedSpellElo = Mathf.RoundToInt(EloRange / SpellCount * rawSpellElo);
            return 100 + equalizedSpellElo;
        }
        return 0;
    }
}
