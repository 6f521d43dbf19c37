/*
 * Holds the fixed setup of one tutorial level as a Unity ScriptableObject asset: the opponent bot,
 * arena provider, player deck, random seed, predefined waves for player and bot, a support spawn
 * count and the tutorial step sequence. Each value is set in the inspector through a private
 * serialized field and read back by other code through a getter, with numeric values kept as
 * ObscuredInt.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Extensions;

/// <summary>
/// Adds a menu entry so designers can create level assets from the Unity Create menu; new assets
/// start with the "TutorialLevel_" file name.
/// </summary>
[CreateAssetMenu(fileName = "TutorialLevel_", menuName = "SuperSpellSaga/Tutorial/TutorialLevel")]
public class TutorialLevelDefinition : ScriptableObject
{
    /// <summary>
    /// Shown in the inspector as a text box from 3 to 6 lines high.
    /// </summary>
    [TextArea(3, 6)]
    public string Info;

    [SerializeField]
    private ObscuredInt levelIndex = 1;

    [SerializeField]
    private BotDefinition opponent;

    /// <summary>
    /// Read only through TutorialSequence, which passes null to GetTutorialSteps.
    /// </summary>
    [SerializeField]
    private ATutorialSequenceDefinition tutorialSequence;

    [SerializeField]
    private AArenaProviderDefinition arenaProvider;

    [SerializeField]
    private SpellDefinition[] predefinedPlayerDeck;

    [SerializeField]
    private ObscuredInt randomSeed = -2;

    [SerializeField]
    private List<TutorialWaveVO> predefinedWaves;

    /// <summary>
    /// Kept apart from predefinedWaves so the bot's waves can be set on their own.
    /// </summary>
    [SerializeField]
    private List<TutorialWaveVO> predefinedBotWaves;

    [SerializeField]
    private ObscuredInt spawnSupportCount;

    /// <summary>
    /// Values are stored as ObscuredInt, so they are exposed in that type too.
    /// </summary>
    public ObscuredInt LevelIndex { get { return levelIndex; }}

    public BotDefinition Opponent { get { return opponent; }}

    /// <summary>
    /// The serialized definition is returned as the interface it implements.
    /// </summary>
    public IArenaProvider GetArenaProvider()
    {
        return arenaProvider;
    }

    public SpellDefinition[] PredefinedPlayerDeck { get { return predefinedPlayerDeck; }}

    public ObscuredInt RandomSeed { get { return randomSeed; }}

    public List<TutorialWaveVO> PredefinedWaves { get {return predefinedWaves; }}

    /// <summary>
    /// A missing sequence gives an empty step list instead of null, so callers can enumerate
    /// without checking.
    /// </summary>
    public IEnumerable<ITutorialStep> TutorialSequence => tutorialSequence == null ? EnumerableUtility.Empty<ITutorialStep>() : tutorialSequence.GetTutorialSteps(null);

    public List<TutorialWaveVO> PredefinedBotWaves { get {return predefinedBotWaves; }}

    public ObscuredInt SpawnSupportCount { get { return spawnSupportCount; }}
}
