/*
 * Drives a computer-controlled player during a match from Unity coroutines. RunBot loops until the
 * player is killed: it waits while bots are paused, tries the bot's reactions through RunReaction,
 * SortSpellBuildOptions and RunCastSpell, then calls AnalyzeGrid, whose recursive SearchGrid adds
 * newly found spell chains to a list of build data kept across passes. That list, the cache of
 * currently valid reactions and the object pools are shared by all these methods. Handicap values,
 * scaled by elo and the hitpoint gap between the players, set the delays and limits used
 * throughout. Create or Setup must run before StartBot, and separate coroutines post emotes in
 * response to match signals.
 */
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameToolBox.GameUtilities.GridSystem.Grids.Utilities;
using GameUtilities.Communication.Registries.impl;
using _SuperSpellSaga.Scripts.Emotes;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services.api;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.GameData.Bots;
using Svipeditor;
using Galbezo.Scripts.Logger;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Bots.impl
{
    /// <summary>
    /// One component per bot, so several bots can share one GameObject while each keeps its own
    /// pools, grid and coroutine.
    /// </summary>
    public class BotBehaviourController : MonoBehaviour
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(BotBehaviourController));
        /// <summary>
        /// Shared by every bot created through Create; it is made once and each later bot adds
        /// another component to it.
        /// </summary>
        private static GameObject botControllerGO;

        /// <summary>
        /// Set by RunBot before the first AnalyzeGrid call. SearchGrid reads this field to fetch
        /// neighbouring entries, so grid searches depend on RunBot having run first.
        /// </summary>
        private IGameGrid grid;
        /// <summary>
        /// Non-null from StartBot until StopBot; IsRunning reports on this reference alone.
        /// </summary>
        private Coroutine runCoroutine;

        private SpellChainObjectPool spellChainPool;
        private GridEntryListPool gridEntryListPool;
        private SpellChainListPool spellChainListPool;
        private BotSpellBuildDataPool botSpellBuildDataPool;

        /// <summary>
        /// Increments with each emote request, so RunShowEmote can tell whether a newer emote has
        /// replaced it.
        /// </summary>
        private ObscuredInt emoteId = 0;
        /// <summary>
        /// Product of the definition's Chattiness and a per-run random roll. It is set in RunBot,
        /// and ShowEmote multiplies every emote chance by it.
        /// </summary>
        private float chattinesssFactor = 1;

        /// <summary>
        /// Cache of the reactions whose IsValid last returned true. UpdateGetIsReactionValid keeps
        /// it in sync, and IsUnderExclusiveControl reads it to find exclusive claims on spells.
        /// </summary>
        private readonly List<BotReactionDefinition> validBotReactions = new List<BotReactionDefinition>();

        public SuperSpellPlayer Player { get; private set; }
        public BotDefinition botDefinition { get; private set; }
        /// <summary>
        /// Returns 0 until RunBot has fetched the grid.
        /// </summary>
        public int GridEntryCount { get { return grid == null ? 0 : grid.GetEntryCount(); } }
        public bool IsRunning { get { return runCoroutine != null; } }

        /// <summary>
        /// Reuses the shared GameObject and attaches a new component, so each call yields an
        /// independent controller that is already set up but not yet started.
        /// </summary>
        public static BotBehaviourController Create(SuperSpellPlayer player, BotDefinition botDefinition)
        {
            if (botControllerGO == null)
            {
                botControllerGO = new GameObject("[BotController]");
            }

            BotBehaviourController result = botControllerGO.AddComponent<BotBehaviourController>();
            result.Setup(player, botDefinition);
            return result;
        }

        /// <summary>
        /// Creates fresh pools for this bot. The spell chain pool stores the player so that chains
        /// it creates carry that owner.
        /// </summary>
        public void Setup(SuperSpellPlayer player, BotDefinition botDefinition)
        {
            this.Player = player;
            this.spellChainPool = new SpellChainObjectPool(player);
            this.gridEntryListPool = new GridEntryListPool();
            this.spellChainListPool = new SpellChainListPool();
            this.botSpellBuildDataPool = new BotSpellBuildDataPool();
            this.botDefinition = botDefinition;
        }

        /// <summary>
        /// Stops any current run first, so listeners are never attached twice and only one RunBot
        /// coroutine exists per controller.
        /// </summary>
        public void StartBot()
        {
            StopBot();
            runCoroutine = StartCoroutine(RunBot());
        }

        /// <summary>
        /// Listeners are removed even when no run is active, because RemoveListener is called
        /// unconditionally here and again from OnDestroy.
        /// </summary>
        public void StopBot()
        {
            RemoveEventListeners();
            if (runCoroutine != null)
            {
                StopCoroutine(runCoroutine);
                runCoroutine = null;
            }
        }

        /// <summary>
        /// Asks BotLogicService for a handicap between 0 and maxValue based on elo and the
        /// profile's adjustment, then scales it by a rubberbanding factor. Callers either use the
        /// result as a delay or subtract it from a limit, so a smaller factor makes the bot act
        /// faster.
        /// </summary>
        private ObscuredInt GetHandicapInt(int maxValue)
        {
            ObscuredInt elo;
            ObscuredFloat handicap = 0;
            // Only bot profiles carry their own elo and handicap adjustment; any other profile
            // falls back to the local player's active hero elo with an adjustment of 0.
            if (Player.PlayerProfile is BotPlayerProfile botProfile)
            {
                elo = botProfile.Elo;
                handicap = botProfile.HandicapAdjustment;
            }
            else
            {
                elo = GetLocalPlayerElo();
            }

            ObscuredFloat rubberbandingMultiplier = 1;
            if (!botDefinition.Handicap.DisableRubberbanding)
            {
                #region Rubberbanding Stage
                {
                    SuperSpellPlayer opponentPlayer = GlobalContext.GetService<PlayerService>().GetOpponent(Player);
                    // Positive when the bot has the larger share of its hitpoints left. Example:
                    // bot at 50/100 and opponent at 100/100 gives 0.5 - 1.0 = -0.5.
                    ObscuredFloat hpDiff = (float)(int)Player.Hitpoints / (int)Player.MaxHitpoints - (float)(int)opponentPlayer.Hitpoints / (int)opponentPlayer.MaxHitpoints;

                    // Larger at higher levels, which damps the effect of the hitpoint gap.
                    ObscuredFloat hpDiffModifier = (0.5f + Player.Level / 2f);
                    ObscuredFloat eloRubberbandingMultiplier = GlobalContext.GetService<BotLogicService>().GetRubberbandingMultiplier(elo);
                    ObscuredFloat maxOwnHealthFactor = 2;
                    // The clamp keeps the scaled gap between -1 and 2, and it is then doubled, so
                    // the factor ranges from -1 to 5. Example: gap -0.5, elo multiplier 1,
                    // modifier 1 gives clamp(-0.5) * 2 = -1, so the factor is 0. A bot that is
                    // behind gets no handicap and its delays collapse to zero.
                    ObscuredFloat weakBotDamageEnhancement = 1 + Mathf.Clamp(hpDiff * eloRubberbandingMultiplier / hpDiffModifier, -1, maxOwnHealthFactor) * maxOwnHealthFactor;
                    rubberbandingMultiplier = weakBotDamageEnhancement;
                }
                #endregion
            }

            // Example: a base handicap of 10 with a factor of 0.5 returns 5.
            return Mathf.RoundToInt((int)GlobalContext.GetService<BotLogicService>().GetHandicapInt(maxValue, elo, handicap) * (float)rubberbandingMultiplier);
        }

        /// <summary>
        /// Main loop of the bot. Each pass locks in any half-built selection, tries the reactions
        /// if casting is allowed, waits one tick if nothing was cast, analyses the grid, and
        /// refreshes the cache of valid reactions.
        /// </summary>
        private IEnumerator RunBot()
        {
            AttachEventListener();
            BotPlayerProfile botPlayerProfile = Player.PlayerProfile as BotPlayerProfile;

            // Random roll in 0..1, scaled by the profile's multiplier and the definition's
            // Chattiness. Example: roll 0.5, multiplier 1 and Chattiness 2 give a factor of 1.0.
            float chattiness = Random.Range(0, 1f);
            if (botPlayerProfile != null)
            {
                chattiness *= botPlayerProfile.ChattinessMultiplier;
            }

            chattinesssFactor = botDefinition.Chattiness * chattiness;

            grid = GlobalContext.GetModel<IGridModel>().GetGrid(Player);

            // Seeded from Unity's random source. All later grid picks, result trimming and delays
            // in this run come from this one generator.
            SeededRange rndSeed = new SeededRange(Random.Range(int.MinValue, int.MaxValue));
            List<BotSpellBuildData> spellBuilds = new List<BotSpellBuildData>();
            // Greeting emote with a chance of 0.33 times the chattiness factor.
            ShowEmote(EmoteDefinition.EmoteContext.HELLO, 0.33f);
            // Ids of the reactions whose followups are running. RunReaction fills it and this loop
            // clears it after each top-level reaction, so followups are exempt from their parents'
            // exclusive claims.
            List<int> parentReactionList = new List<int>();
            // Passed by reference into the coroutines so a nested RunCastSpell can report a
            // successful cast back to this loop.
            BoolObject hasReacted = new BoolObject();
            while (!Player.IsKilled)
            {
                while (GlobalContext.GetModel<IMatchBotModel>().BotsPaused)
                {
                    yield return new WaitForTicks(1);
                }

                // A selection left open from an earlier pass, for example one interrupted in
                // RunCastSpell, is locked in at the next possible turn before new decisions are
                // made.
                if (GlobalContext.GetModel<IMatchPlayerInputModel>().GetPlayerInputState(Player).IsBuildingSpell)
                {
                    GlobalContext.GetSignal<ScheduleActionSignal>().Dispatch(new LockInSelectionAction(
                        Player, GlobalContext.GetService<MatchActionService>().GetNextPossibleExecutionTurn()));
                }

                if (hasReacted.Value)
                {
                    hasReacted.Value = false;
                }

                SuperSpellPlayer selectedOpponent = GlobalContext.GetService<PlayerService>().GetOpponent(Player);

                if (ShouldBotConsiderCast())
                {
                    foreach (BotReactionDefinition reaction in botDefinition.Reactions)
                    {
                        // Once one reaction has cast, the short-circuit skips the rest of the list
                        // for this pass, including their validity refresh. Reactions are tried in
                        // definition order, so earlier entries take precedence.
                        if (!hasReacted.Value && UpdateGetIsReactionValid(reaction, selectedOpponent) && CanTriggerReaction(reaction))
                        {
                            yield return StartCoroutine(RunReaction(Player, selectedOpponent, botDefinition, reaction, rndSeed, hasReacted, spellBuilds, parentReactionList));
                            // Clears the followup ancestry so the next top-level reaction starts
                            // without exemptions from exclusive control.
                            parentReactionList.Clear();

                            if (hasReacted.Value)
                            {
                                //Wait for followup reactions to finish
                                IMatchActionModel model = GlobalContext.GetModel<IMatchActionModel>();
                                // Holds the loop until every action this bot scheduled, including
                                // followup selections and lock-ins, has run, so grid analysis
                                // never sees a half-applied cast.
                                while (model.HasScheduledActions(Player))
                                {
                                    yield return new WaitForTicks(1);
                                }
                            }
                        }
                    }
                }

                if (!hasReacted.Value)
                {
                    // A pass that cast nothing still waits one tick, so the loop cannot spin
                    // without yielding.
                    yield return new WaitForTicks(1);
                }

                AnalyzeGrid(Player, spellBuilds, rndSeed);

                // Iterates backwards because UpdateGetIsReactionValid may remove the current
                // element from validBotReactions.
                for (int i = validBotReactions.Count; i-- > 0;)
                {
                    UpdateGetIsReactionValid(validBotReactions[i], selectedOpponent);
                }
            }
        }

        /// <summary>
        /// Reactions not marked CanOverlapActiveCast are blocked while the bot has any active spell
        /// effect.
        /// </summary>
        private bool CanTriggerReaction(BotReactionDefinition botDefinitionReaction)
        {
            if (GlobalContext.GetModel<IActiveSpellEffectModel>().GetActiveEffect(Player) != null && !botDefinitionReaction.CanOverlapActiveCast)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Casting is refused while the bot is building a selection, has spells queued, has
        /// scheduled actions, or is still casting or running an effect beyond the allowed overlap.
        /// </summary>
        private bool ShouldBotConsiderCast()
        {
            if (GlobalContext.GetModel<IMatchPlayerInputModel>().GetPlayerInputState(Player).IsBuildingSpell)
            {
                return false;
            }
            if (GlobalContext.GetModel<IMatchCastModel>().GetQueuedSpellCount(Player) > 0)
            {
                return false;
            }
            if (GlobalContext.GetModel<IMatchActionModel>().HasScheduledActions(Player))
            {
                return false;
            }
            // Ticks of an ongoing cast or effect the bot may overlap, reduced by the handicap and
            // floored at 0. Example: overlap 10 and handicap 4 gives 6, so a new cast may begin
            // once the active effect has at most 6 ticks left.
            int castOverlap = Mathf.Max(botDefinition.Handicap.ActiveSpellCastOverlap - GetHandicapInt(botDefinition.Handicap.ActiveSpellCastOverlap), 0);
            if (GlobalContext.GetService<BotLogicService>().IsCastingAnything(Player, castOverlap))
            {
                return false;
            }
            ActiveSpell activeSpell = GlobalContext.GetModel<IActiveSpellEffectModel>().GetActiveEffect(Player);
            if (activeSpell != null && activeSpell.EndTick - GlobalContext.GetModel<IMatchStateModel>().CurrentTick > castOverlap)
            {
                return false;
            }

            return true;
        }

        private static void BotLogInfo(string msg, params object[] args)
        {
            LOGGER.LogDebug(msg, args);
        }

        /// <summary>
        /// Value of analysisTick at the last analysis that found a valid chain; the difference from
        /// analysisTick measures how long the bot has been analysing without a result.
        /// </summary>
        private ObscuredInt lastAnalysisTick = 0;
        /// <summary>
        /// Counts AnalyzeGrid calls, one per RunBot pass, rather than match ticks.
        /// </summary>
        private ObscuredInt analysisTick = 0;
        /// <summary>
        /// Picks a random spell entry, searches outward from it for valid chains, keeps a
        /// handicap-limited number of new ones as build data, and discards builds that have become
        /// invalid. Only one start entry is explored per call, so the known builds grow gradually
        /// over several passes.
        /// </summary>
        private void AnalyzeGrid(SuperSpellPlayer player, List<BotSpellBuildData> spellBuilds, SeededRange rng)
        {
            ObscuredInt currentTick = ++analysisTick;
            ObscuredInt ticksToAnalyze = currentTick - lastAnalysisTick;
            // A handicap of 100 means one result per call. Example: a handicap of 200 gives 0.5,
            // so after one call since the last success the allowance is (int)0.5 = 0, and after
            // two calls it is 1. A handicap of 50 gives 2 per call.
            float handicapAnalysisSpeedMultiplier = 100f / Mathf.Max(1, GetHandicapInt(botDefinition.Handicap.GridAnalysisDelay));
            ObscuredInt analysisAllowTicks = (int)(ticksToAnalyze * handicapAnalysisSpeedMultiplier);
            // A zero allowance only skips the analysis when the bot already knows some builds;
            // with none, the search still runs and keeps one result.
            if (analysisAllowTicks <= 0 && spellBuilds.Count > 0)
            {
                //Do not divide more
                return;
            }

            IGameGrid grid = GlobalContext.GetModel<IGridModel>().GetGrid(player);
            List<GridEntry> startCandidates = gridEntryListPool.Get();
            startCandidates.AddRange(grid.GetEntries());

            // Iterates backwards so RemoveAt does not shift entries that are still unchecked.
            for (int i = startCandidates.Count; i-- > 0;)
            {
                if (!(startCandidates[i].Attachment is SpellEntryAttachment))
                {
                    startCandidates.RemoveAt(i);
                }
            }

            if (startCandidates.Count == 0)
            {
                return;
            }

            IGridEntry selection = startCandidates[(int)rng.Range(0, startCandidates.Count)];
            // The list goes back to the pool right after the pick; only the selected entry
            // reference is kept.
            gridEntryListPool.Pool(startCandidates);

            List<SpellChain> results = spellChainListPool.Get();
            ISpellChainRuleSet rules = GlobalContext.GetModel<IMatchPlayerInputModel>().SpellChainRuleSet;

            // Returns the number of valid chains met during the search, known or not; that count
            // decides whether lastAnalysisTick moves.
            int iterations = SearchGrid(selection, null, results, rules, spellBuilds);
            if (results.Count > 0)
            {
                // Randomly discards and pools results until at most max(allowance, 1) remain.
                // Example: 5 results with an allowance of 2 leaves 2 random ones.
                while (results.Count > Mathf.Max(analysisAllowTicks, 1))
                {
                    ObscuredInt randomIndex = rng.Range(0, results.Count);
                    spellChainPool.Pool(results[(int)randomIndex]);
                    results.RemoveAt((int)randomIndex);
                }

                foreach (SpellChain result in results)
                {
                    // Chains whose first entry is not a spell entry produce no build data, and
                    // their chains are not kept by any build.
                    if (!(result.First.Attachment is SpellEntryAttachment firstAttachment))
                    {
                        continue;
                    }

                    BotSpellBuildData newBuildData = botSpellBuildDataPool.Get();

                    newBuildData.SpellChain = result;
                    newBuildData.Spell = firstAttachment.Spell.SpellDefinition;
                    newBuildData.SpellPower = GlobalContext.GetService<SpellCalculationService>().GetSpellPower(result);
                    newBuildData.SpellValue = GlobalContext.GetService<SpellCalculationService>().GetPredictedSpellValue(result);
                    // The hash lets IsUnknownSpellBuild skip chains already known in later
                    // searches.
                    newBuildData.SpellBuildHash = newBuildData.SpellChain.GetSimpleHash();

                    // Entry ids are stored so SortSpellBuildOptions can detect builds that share
                    // grid entries with builds claimed by a higher-priority reaction.
                    foreach (IGridEntry entry in result.Entries)
                    {
                        newBuildData.EntryIdList.Add(entry.Id);
                    }

                    spellBuilds.Add(newBuildData);
                }
            }

            spellChainListPool.Pool(results);

            // Removes builds marked invalid, either by a cast in RunCastSpell or by a failed rule
            // check in SortSpellBuildOptions, and returns both their chain and their data object
            // to the pools.
            for (int i = spellBuilds.Count; i-- > 0;)
            {
                BotSpellBuildData buildData = spellBuilds[i];
                if (!buildData.IsValid)
                {
                    spellBuilds.RemoveAt(i);
                    spellChainPool.Pool(buildData.SpellChain);
                    botSpellBuildDataPool.Pool(buildData);
                }
            }

            // Moves lastAnalysisTick only when the search met a valid chain, so failed calls keep
            // building up allowance for the next one.
            if (iterations > 0)
            {
                lastAnalysisTick = currentTick;
            }
        }

        /// <summary>
        /// Detaches the signal listeners so a destroyed component no longer receives match signals.
        /// </summary>
        protected void OnDestroy()
        {
            RemoveEventListeners();
        }

        /// <summary>
        /// Called from RunBot, so the listeners exist only while a run is active or until StopBot
        /// or OnDestroy removes them.
        /// </summary>
        private void AttachEventListener()
        {
            GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(OnMatchFinished);
            GlobalContext.GetSignal<SpellBlockedSignal>().AddListener(OnSpellBlocked);
            GlobalContext.GetSignal<PlayerReceivedDamageSignal>().AddListener(OnDamageTaken);
        }

        private void RemoveEventListeners()
        {
            GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);
            GlobalContext.GetSignal<SpellBlockedSignal>().RemoveListener(OnSpellBlocked);
            GlobalContext.GetSignal<PlayerReceivedDamageSignal>().RemoveListener(OnDamageTaken);
        }

        /// <summary>
        /// Chance equals the damage share of the target's maximum hitpoints. Example: 25 damage
        /// against 100 maximum gives 0.25. Any player's damage triggers it; damage the bot dealt
        /// gives a positive emote, other damage a negative one.
        /// </summary>
        private void OnDamageTaken(DamageResult damageVo)
        {
            float chance = damageVo.AppliedDamage / (float)damageVo.Target.MaxHitpoints;
            ShowEmote(damageVo.DamageDealer == Player ? EmoteDefinition.EmoteContext.POSITIVE : EmoteDefinition.EmoteContext.NEGATIVE, chance);
        }

        /// <summary>
        /// Only complete blocks count. The bot reacts negatively when its own damage was blocked,
        /// and positively otherwise, with the chance scaled by the original damage.
        /// </summary>
        private void OnSpellBlocked(DamageBlockVO blockVo)
        {
            if (blockVo.IsBlockedCompletely)
            {
                float chance = blockVo.OriginalDamage / (float)blockVo.DamageVo.Target.MaxHitpoints;
                ShowEmote(blockVo.DamageVo.DamageDealer == Player ? EmoteDefinition.EmoteContext.NEGATIVE : EmoteDefinition.EmoteContext.POSITIVE, chance);
            }
        }

        private void OnMatchFinished(MatchResultVO result)
        {
            ShowEmote(result.Winner == Player ? EmoteDefinition.EmoteContext.POSITIVE : EmoteDefinition.EmoteContext.NEGATIVE, 0.33f);
        }

        /// <summary>
        /// Rolls against chance times the chattiness factor. Example: 0.33 with a factor of 0.5
        /// succeeds about 16.5% of the time. Successful rolls show the emote after a random delay
        /// of 1 to 3 seconds.
        /// </summary>
        private void ShowEmote(EmoteDefinition.EmoteContext context, float chance)
        {
            if (Random.Range(0, 1f) < chance * chattinesssFactor)
            {
                StartCoroutine(RunShowEmote(context, Random.Range(1, 3f)));
            }
        }

        /// <summary>
        /// The delay only counts down while the bot is not casting; during a cast it is held at a
        /// minimum of 0.75 seconds, so the emote appears at least that long after the cast ends.
        /// After 7 seconds in total the emote is dropped. A newer request changes this.emoteId and
        /// cancels this one.
        /// </summary>
        private IEnumerator RunShowEmote(EmoteDefinition.EmoteContext context, float delay)
        {
            ObscuredInt emoteId = ++this.emoteId;
            float time = delay;
            float maxTime = 7;
            while (time > 0 && maxTime > 0 && this.emoteId == emoteId)
            {
                if (GlobalContext.GetModel<IMatchCastModel>().GetCastingSpell(Player) == null)
                {
                    time -= Time.smoothDeltaTime;
                }
                else
                {
                    time = Mathf.Max(time, 0.75f);
                }

                maxTime -= Time.smoothDeltaTime;
                yield return null;
            }

            if (this.emoteId == emoteId && maxTime > 0)
            {
                GlobalContext.GetSignal<ShowMatchEmoteContextSignal>().Dispatch(Player, context);
            }
        }

        private ObscuredInt GetLocalPlayerElo()
        {
            return GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero.Elo;
        }

        /// <summary>
        /// Scores the known builds for this reaction and tries them in descending order until one
        /// cast succeeds, then runs the followup reactions. Recursion through the followups shares
        /// the same build list and ancestry list.
        /// </summary>
        private IEnumerator RunReaction(SuperSpellPlayer botPlayer, SuperSpellPlayer opponentPlayer, BotDefinition bot, BotReactionDefinition reaction, SeededRange range, BoolObject hasCastSpell, List<BotSpellBuildData> knownSpellBuilds, List<int> parentDefinitions)
        {
            SortSpellBuildOptions(botPlayer, opponentPlayer, reaction, knownSpellBuilds, parentDefinitions);

            foreach (BotSpellBuildData spellBuildData in knownSpellBuilds)
            {
                // Builds scored negative are rejected by the reaction. After a successful cast,
                // the remaining builds are skipped, so at most one spell is cast per reaction
                // level.
                if (hasCastSpell.Value || spellBuildData.TempReactionValue < 0)
                {
                    continue;
                }

                yield return StartCoroutine(RunCastSpell(spellBuildData, reaction, botPlayer, opponentPlayer, bot, range, hasCastSpell));
            }

            {
                if (reaction.FollowUpCount > 0)
                {
                    // Followups run after a successful cast, or when the reaction lists no spells
                    // of its own and serves only as a gate for its followups.
                    if (hasCastSpell.Value || reaction.Spells.Length == 0)
                    {
                        // Marks this reaction as an ancestor, so its own exclusive claims do not
                        // block the spells its followups want to cast.
                        parentDefinitions.Add(reaction.Id);
                        // The post-increment runs the body exactly FollowUpCount times. Example: a
                        // count of 2 runs with i equal to 1 and then 2.
                        for (ObscuredInt i = 0; i++ < reaction.FollowUpCount;)
                        {
                            BoolObject didCastFollowup = new BoolObject();
                            // Followup reactions are tried in array order, and the loop stops at
                            // the first one that casts.
                            for (int j = 0; !didCastFollowup.Value && j < reaction.FollowupReactions.Length; j++)
                            {
                                BotReactionDefinition followupReaction = reaction.FollowupReactions[j];
                                if (!didCastFollowup.Value && followupReaction != null)
                                {
                                    ObscuredBool reactionValid = UpdateGetIsReactionValid(followupReaction, opponentPlayer);
                                    if (reactionValid)
                                    {
                                        yield return StartCoroutine(RunReaction(botPlayer, opponentPlayer, bot, followupReaction, range, didCastFollowup, knownSpellBuilds, parentDefinitions));
                                    }
                                }
                            }

                            // A followup cast also counts as a cast for the caller, which makes
                            // RunBot wait for the scheduled actions to finish.
                            hasCastSpell.Value |= didCastFollowup.Value;
                            if (!didCastFollowup.Value)
                            {
                                //break if not successful
                                break;
                            }
                            else
                            {
                                didCastFollowup = null;
                            }

                            if (botPlayer.IsKilled)
                            {
                                //prevent endless loop after suiciding with followup
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assigns each known build a TempReactionValue for this reaction, with -1 meaning
        /// rejected, then sorts the list in descending order. Filters run before the cast strategy
        /// scores anything.
        /// </summary>
        private void SortSpellBuildOptions(SuperSpellPlayer botPlayer, SuperSpellPlayer opponentPlayer, BotReactionDefinition reaction, List<BotSpellBuildData> knownSpellBuilds, List<int> parentReactions)
        {
            ObscuredInt handicapTicks = 0;
            // Reaction-time handicap, the wait until the next possible cast turn and, for
            // non-instant speeds, the cast and execution ticks are added together. This is the
            // look-ahead passed to GetCastPower when estimating the opponent's cast power.
            if (reaction.DoConsiderReactionTime)
            {
                handicapTicks += GetHandicapInt(botDefinition.Handicap.ReactionTimingDelay);
                ObscuredInt castTick = GlobalContext.GetService<MatchActionService>().GetNextPossibleExecutionTurn();
                SpellCastVO lastSpellTurn = GlobalContext.GetModel<IMatchCastModel>().GetLastSpellCast(botPlayer);
                if (lastSpellTurn != null && lastSpellTurn.CastTurn > castTick)
                {
                    castTick = lastSpellTurn.CastTurn;
                }

                handicapTicks += Mathf.Max(GlobalContext.GetService<MatchTickService>().GetFirstTickOfTurn(castTick) - GlobalContext.GetModel<IMatchStateModel>().CurrentTick, 0);
                if (reaction.BehaviorCastSpeed != ECastSpeeds.Instant)
                {
                    handicapTicks += GlobalContext.GetService<SpellDurationService>().GetCastTicks(reaction.BehaviorCastSpeed);
                    handicapTicks += GlobalContext.GetService<SpellDurationService>().GetExecutionTicks(reaction.BehaviorExecutionSpeed);
                }
            }

            // The last argument selects between two estimates from BotLogicService; the second is
            // only requested when the first is positive, and otherwise both are the same.
            ObscuredInt currentCastPower = GlobalContext.GetService<BotLogicService>().GetCastPower(opponentPlayer, reaction.OpponentCast, handicapTicks, (int)reaction.MaxActiveSpellTicks, false);
            ObscuredInt maxCastPower = currentCastPower;
            if (currentCastPower > 0)
            {
                maxCastPower = GlobalContext.GetService<BotLogicService>().GetCastPower(opponentPlayer, reaction.OpponentCast, handicapTicks, (int)reaction.MaxActiveSpellTicks, true);
            }

            foreach (BotSpellBuildData knownSpellBuild in knownSpellBuilds)
            {
                // Reset first, so any build that hits a continue below stays rejected at -1.
                knownSpellBuild.TempReactionValue = -1;

                if (!knownSpellBuild.IsValid)
                {
                    continue;
                }

                // Chains that no longer satisfy the rules are marked invalid here; the next
                // AnalyzeGrid removes and pools them.
                if (!GlobalContext.GetModel<IMatchPlayerInputModel>().SpellChainRuleSet.IsSpellChainValid(knownSpellBuild.SpellChain, true))
                {
                    knownSpellBuild.IsValid = false;
                    continue;
                }

                if (reaction.IllegalMatchBotSpellDefinition != null && reaction.IllegalMatchBotSpellDefinition.Matches(knownSpellBuild.Spell))
                {
                    continue;
                }

                // Skipped when another valid, non-ancestor reaction reserves this spell, unless
                // the current reaction also claims it.
                if (IsUnderExclusiveControl(knownSpellBuild.Spell, parentReactions) && !reaction.ClaimsExclusiveControl(knownSpellBuild.Spell))
                {
                    continue;
                }

                // Deadly-only reactions need a spell power of at least the opponent's current
                // hitpoints.
                if (reaction.RequireDeadly && knownSpellBuild.SpellPower < opponentPlayer.Hitpoints)
                {
                    continue;
                }

                // Self-harming spells are skipped when their power would be at least the bot's own
                // hitpoints.
                if (knownSpellBuild.Spell.HasMeta(EEffectMetaInformation.SelfHarming) && knownSpellBuild.SpellPower >= botPlayer.Hitpoints)
                {
                    continue;
                }

                bool matchesSpellDefinition = false;
                foreach (BotSpellDefinition bsd in reaction.Spells)
                {
                    // A priority-claiming reaction raises the build's TempPriority to its own
                    // priority. The value persists across calls until the build data is pooled, so
                    // lower-priority reactions then fail the matching check below.
                    if (reaction.ClaimsPriority && reaction.Priority > knownSpellBuild.TempPriority && bsd.Matches(knownSpellBuild.Spell))
                    {
                        knownSpellBuild.TempPriority = reaction.Priority;
                    }

                    if (!matchesSpellDefinition && knownSpellBuild.TempPriority <= reaction.Priority && IsValidSpellForBotSpell(knownSpellBuild, bsd))
                    {
                        matchesSpellDefinition = true;
                    }
                }

                if (!matchesSpellDefinition)
                {
                    continue;
                }

                // Rejects builds that share any grid entry with a build claimed by a reaction of
                // higher priority than this one.
                bool usesPriorityClaimedElements = false;
                foreach (BotSpellBuildData otherSpellBuild in knownSpellBuilds)
                {
                    if (usesPriorityClaimedElements)
                    {
                        break;
                    }

                    if (otherSpellBuild.TempPriority > reaction.Priority)
                    {
                        foreach (int entryId in otherSpellBuild.EntryIdList)
                        {
                            if (!usesPriorityClaimedElements && knownSpellBuild.EntryIdList.Contains(entryId))
                            {
                                usesPriorityClaimedElements = true;
                            }
                        }
                    }
                }

                if (usesPriorityClaimedElements)
                {
                    continue;
                }

                // Lower bound for acceptable power: one more than the current estimate, scaled by
                // the negative tolerance. Example: current 10 with tolerance 0 gives 11.
                ObscuredInt negativeScalingPower = (ObscuredInt)Mathf.RoundToInt((currentCastPower + 1) * (1f + reaction.CastStrategyNegativeTolerance));
                // Upper bound: the maximum estimate scaled by the positive tolerance. Example: max
                // 20 with tolerance 0.5 gives 30.
                ObscuredInt positiveScalingPower = (ObscuredInt)Mathf.RoundToInt(maxCastPower * (1f + reaction.CastStrategyPositiveTolerance));

                ObscuredInt value = knownSpellBuild.SpellValue;
                switch (reaction.CastStrategy)
                {
                    case EBotReactionCastStrategy.REACTION:
                        if (knownSpellBuild.SpellPower >= negativeScalingPower && knownSpellBuild.SpellPower <= positiveScalingPower)
                        {
                            // Builds inside the window score above 10000. At or above the current
                            // estimate, lower spell value scores higher. Example: max 20 with
                            // value 12 gives 10008. Power below the current estimate is only
                            // reachable with a negative tolerance, and then higher power scores
                            // higher.
                            value = knownSpellBuild.SpellPower >= currentCastPower ? 10000 + maxCastPower - knownSpellBuild.SpellValue : 10000 + knownSpellBuild.SpellPower - maxCastPower;
                        }
                        else
                        {
                            value = -1;
                        }
                        break;
                    case EBotReactionCastStrategy.STRONGEST:
                        // Keeps the raw spell value, so the most valuable build wins, but only
                        // when its power reaches the lower bound.
                        if (knownSpellBuild.SpellPower < negativeScalingPower)
                        {
                            value = -1;
                        }
                        break;
                    case EBotReactionCastStrategy.EFFICIENT:
                        if (knownSpellBuild.SpellPower <= currentCastPower)
                        {
                            value = -1;
                        }
                        else
                        {
                            // Value per entry plus one. Example: a value of 30 with a chain of 2
                            // entries gives round(30 / 3) = 10.
                            value = (ObscuredInt)Mathf.RoundToInt((int)knownSpellBuild.SpellValue / (knownSpellBuild.SpellChain.ChainLength + 1f));
                        }
                        break;
                    case EBotReactionCastStrategy.MINVALUE:
                        // Favours low-level, short chains over valuable ones.
                        value = CalculateSpellMinValue(knownSpellBuild);
                        break;
                    case EBotReactionCastStrategy.PASSIVE:
                        // Passive reactions reject every build and therefore never cast through
                        // this path.
                        value = -1;
                        break;
                }

                knownSpellBuild.TempReactionValue = value;
            }

            // Descending order, so RunReaction tries the highest-scoring build first and the
            // rejected ones last.
            knownSpellBuilds.Sort((a, b) => b.TempReactionValue - a.TempReactionValue);
        }

        /// <summary>
        /// Integer division. Example: a category level of 2 with a chain of 5 entries gives 10000 /
        /// 2 / 5 = 1000.
        /// </summary>
        private static int CalculateSpellMinValue(BotSpellBuildData spellBuild)
        {
            return 10000 / spellBuild.Spell.Category.Level / spellBuild.SpellChain.ChainLength;
        }

        private static bool IsValidSpellForBotSpell(BotSpellBuildData spellBuild, BotSpellDefinition spellsDefinition)
        {
            return spellsDefinition.Matches(spellBuild.Spell, spellBuild.SpellChain.ChainLength);
        }

        private int GetEntryCategoryLevel(GridEntry entry)
        {
            // Returns -1 for entries without a spell attachment.
            return (entry.Attachment is SpellEntryAttachment spellEntryAttachment) ? spellEntryAttachment.Spell.SpellDefinition.Category.Level : -1;
        }

        /// <summary>
        /// Evaluates the reaction and keeps validBotReactions in step with the result. A null
        /// reaction returns false and leaves the cache unchanged.
        /// </summary>
        private ObscuredBool UpdateGetIsReactionValid(BotReactionDefinition reaction, SuperSpellPlayer opponentPlayer)
        {
            if (reaction != null)
            {
                ObscuredBool valid = reaction.IsValid(this, opponentPlayer);
                if (valid && !validBotReactions.Contains(reaction))
                {
                    //Bot condition valid
                    validBotReactions.Add(reaction);
                }
                else if (!valid && validBotReactions.Contains(reaction))
                {
                    //Bot condition invalid
                    validBotReactions.Remove(reaction);
                }

                return valid;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Ancestor reactions listed in parentReactions are ignored, so a followup is not blocked
        /// by the reaction that started it.
        /// </summary>
        private bool IsUnderExclusiveControl(SpellDefinition spell, List<int> parentReactions)
        {
            foreach (BotReactionDefinition value in validBotReactions)
            {
                if (!parentReactions.Contains(value.Id) && value.ClaimsExclusiveControl(spell))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies the build's chain into a pooled instance, waits a handicap delay, selects the
        /// entries one by one as scheduled actions, then locks in the selection. Success is
        /// reported through hasCastSpell, and the build is marked invalid either way.
        /// </summary>
        private IEnumerator RunCastSpell(BotSpellBuildData spellBuild, BotReactionDefinition reaction, SuperSpellPlayer botPlayer, SuperSpellPlayer opponentPlayer, BotDefinition bot, SeededRange rng, BoolObject hasCastSpell)
        {
            // Returns without casting and without touching hasCastSpell when a selection is
            // already in progress; RunBot locks that selection in on its next pass.
            if (GlobalContext.GetModel<IMatchPlayerInputModel>().GetPlayerInputState(botPlayer).IsBuildingSpell)
            {
                yield break;
            }
            SpellChain spellChain = spellChainPool.Get();
            spellBuild.SpellChain.GetCopy(spellChain);
            if (spellChain != null)
            {
                ObscuredInt handicapActionDelay;
                if (reaction.CastStrategy == EBotReactionCastStrategy.REACTION)
                {
                    handicapActionDelay = GetHandicapInt(botDefinition.Handicap.ReactionDelayTicks);
                }
                else
                {
                    handicapActionDelay = GetHandicapInt(botDefinition.Handicap.ActionDelayTicks);
                }

                // Random spread as a fraction of the delay. Example: a delay of 10 with
                // ActionDelayRnd 0.2 gives a spread of 2, so the final delay is 10 plus a
                // SeededRange value between -2 and 2.
                ObscuredInt handicapActionDelayRandom = (ObscuredInt)Mathf.RoundToInt((int)handicapActionDelay * botDefinition.Handicap.ActionDelayRnd);
                ObscuredInt delayActionTicks = (ObscuredInt)((int)handicapActionDelay + (int)rng.Range(-handicapActionDelayRandom, handicapActionDelayRandom));
                if (delayActionTicks > 0)
                {
                    yield return new WaitForTicks(delayActionTicks);
                }

                BotLogInfo($"Bot:RunCastSpell: {spellBuild.Spell.name} for {reaction.name}. Delay {delayActionTicks} ");

                ObscuredInt i = 0;
                ObscuredBool canExecute = true;
                ObscuredFloat timeToWait = 0;
                while (canExecute && i < spellChain.ChainLength)
                {
                    ObscuredInt nextPossibleTurn = GlobalContext.GetService<MatchActionService>().GetNextPossibleExecutionTurn();
                    SelectEntryAction act = new SelectEntryAction(Player, nextPossibleTurn, spellChain[i].Id);
                    GlobalContext.GetSignal<ScheduleActionSignal>().Dispatch(act);
                    i++;
                    // Adds 0.75 plus or minus up to 0.25 per selected entry and waits one tick
                    // each time the total passes 1. On average the bot selects about four entries
                    // every three ticks.
                    timeToWait += (float)(0.75f + (int)rng.Range(-25, 25) / (float)100);
                    if (timeToWait > 1)
                    {
                        yield return new WaitForTicks(1);
                        timeToWait--;
                    }

                    // Rechecked after each selection, with false as the second argument unlike the
                    // search; selecting stops as soon as the chain fails.
                    canExecute = GlobalContext.GetModel<IMatchPlayerInputModel>().SpellChainRuleSet.IsSpellChainValid(spellChain, false);
                }

                ObscuredInt newExecutionTurn = GlobalContext.GetService<MatchActionService>().GetNextPossibleExecutionTurn();
                LockInSelectionAction lockInAct = new LockInSelectionAction(Player, newExecutionTurn);
                // The lock-in is scheduled even when selection stopped early. Only a chain that
                // stayed valid counts as a cast.
                GlobalContext.GetSignal<ScheduleActionSignal>().Dispatch(lockInAct);
                hasCastSpell.Value = canExecute;
                // Marking the build invalid makes the next AnalyzeGrid pool it, since its entries
                // are about to be consumed.
                spellBuild.IsValid = false;
                spellChainPool.Pool(spellChain);
            }
        }

        /// <summary>
        /// 	Searches the entire grid to detect spells. The knownSpellChains list is used to prevent duplicated results.
        /// </summary>
        /// <param name="selection">The next entry to add. Also the entry where the search will start.</param>
        /// <param name="currentSpell">The spell chain that has been generated up to this point. When null, a new one will be instantiated.</param>
        /// <param name="results">
        /// 	The spell chain savepoint. Used to store results and prevent duplication.
        /// </param>
        /// <param name="rules">The rules that determine if a spell chain is valid.</param>
        private int SearchGrid(IGridEntry selection, SpellChain currentSpell, List<SpellChain> results, ISpellChainRuleSet rules, List<BotSpellBuildData> knownSpellBuilds)
        {
            // Counts the valid chains seen in this subtree. AnalyzeGrid only uses whether it is
            // above zero.
            int iterations = 0;

            if (selection == null)
            {
                return iterations;
            }

            // The start entry skips these checks. Each added neighbour must be older than the
            // spawn delay, not already in the chain, of the first entry's mana type, and allowed
            // by MaySpellBeMatchedInto.
            if (currentSpell != null)
            {
                if (GlobalContext.GetModel<IMatchStateModel>().CurrentTick - selection.CreationTick <= (int)botDefinition.Handicap.ElementSpawnDelayTicks || currentSpell.Entries.Contains(selection) || currentSpell.First.Attachment.ManaType.Id != selection.Attachment.ManaType.Id)
                {
                    return iterations;
                }

                if (selection.Attachment is SpellEntryAttachment selectionAttachment && currentSpell.First.Attachment is SpellEntryAttachment firstAttachment && !MaySpellBeMatchedInto(firstAttachment.Spell.SpellDefinition, selectionAttachment.Spell.SpellDefinition))
                {
                    return iterations;
                }
            }

            // Each recursion level works on its own pooled copy, so sibling branches never share
            // an entry list and every path prefix can become a separate result.
            SpellChain spellChain = currentSpell != null ? currentSpell.GetCopy(spellChainPool.GetWithOwner()) : spellChainPool.GetWithOwner();
            spellChain.Entries.Add(selection);
            // Explores the four orthogonal neighbours; GetEntry results for missing cells are
            // handled by the null check at the top.
            iterations += SearchGrid(grid.GetEntry(selection.Coordinates.X - 1, selection.Coordinates.Y), spellChain, results, rules, knownSpellBuilds);
            iterations += SearchGrid(grid.GetEntry(selection.Coordinates.X + 1, selection.Coordinates.Y), spellChain, results, rules, knownSpellBuilds);
            iterations += SearchGrid(grid.GetEntry(selection.Coordinates.X, selection.Coordinates.Y + 1), spellChain, results, rules, knownSpellBuilds);
            iterations += SearchGrid(grid.GetEntry(selection.Coordinates.X, selection.Coordinates.Y - 1), spellChain, results, rules, knownSpellBuilds);

            // Checked after the children, so a chain is a candidate at every length along the
            // path, not only at its end.
            bool isSpellChainValid = rules.IsSpellChainValid(spellChain, true);
            if (isSpellChainValid)
            {
                iterations++;
            }

            // Duplicates are checked only against builds already known. A chain kept here is owned
            // by the results list; every other chain goes straight back to the pool.
            if (isSpellChainValid && IsUnknownSpellBuild(spellChain, knownSpellBuilds))
            {
                results.Add(spellChain);
            }
            else
            {
                spellChainPool.Pool(spellChain);
            }

            return iterations;
        }

        /// <summary>
        /// Refuses a candidate of higher level than the first spell, unless it has Heal meta and
        /// its level is not 4. Example: first level 1 with candidate level 2 is refused, a level 2
        /// heal is accepted, and a level 4 heal is refused. Equal or lower levels always pass.
        /// </summary>
        private bool MaySpellBeMatchedInto(SpellDefinition castingSpell, SpellDefinition matchingSpell)
        {
            if (castingSpell.Category.Level - matchingSpell.Category.Level < 0 && (matchingSpell.Category.Level == 4 || !matchingSpell.HasMeta(EEffectMetaInformation.Heal)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares by hash only, so any known build with the same simple hash counts as a match.
        /// </summary>
        private bool IsUnknownSpellBuild(SpellChain newSpell, List<BotSpellBuildData> knownSpellBuilds)
        {
            ObscuredLong newBuildHash = newSpell.GetSimpleHash();
            foreach (BotSpellBuildData knownSpellBuild in knownSpellBuilds)
            {
                if (knownSpellBuild.SpellBuildHash == newBuildHash)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// BeforePool clears the owner, so chains for the search are taken through GetWithOwner,
        /// which sets the owner again.
        /// </summary>
        private class SpellChainObjectPool : AObjectPool<SpellChain>
        {
            private readonly SuperSpellPlayer owner;
            public SpellChainObjectPool(SuperSpellPlayer owner) : base(50)
            {
                this.owner = owner;
            }

            protected override SpellChain CreateInstance() { return new SpellChain(owner); }

            protected override void BeforePool(SpellChain instance)
            {
                instance.Entries.Clear();
                instance.Owner = null;
            }

            public SpellChain GetWithOwner()
            {
                SpellChain spellChain = Get();
                spellChain.Owner = this.owner;
                return spellChain;
            }
        }

        private class GridEntryListPool : AObjectPool<List<GridEntry>>
        {
            public GridEntryListPool() : base(5) { }

            protected override List<GridEntry> CreateInstance() { return new List<GridEntry>(); }

            protected override void BeforePool(List<GridEntry> instance) { instance.Clear(); }
        }

        private class SpellChainListPool : AObjectPool<List<SpellChain>>
        {
            public SpellChainListPool() : base(5) { }

            protected override List<SpellChain> CreateInstance() { return new List<SpellChain>(); }

            protected override void BeforePool(List<SpellChain> instance) { instance.Clear(); }
        }

        private class BotSpellBuildDataPool : AObjectPool<BotSpellBuildData>
        {
            public BotSpellBuildDataPool() : base(50) { }

            protected override BotSpellBuildData CreateInstance() { return new BotSpellBuildData(); }

            /// <summary>
            /// Resets every field so a reused object behaves like a new one: valid, without a chain
            /// or spell, with no priority claims and a hash of -1.
            /// </summary>
            protected override void BeforePool(BotSpellBuildData instance)
            {
                instance.SpellChain = null;
                instance.IsValid = true;
                instance.Spell = null;
                instance.SpellBuildHash = -1;
                instance.SpellPower = 0;
                instance.SpellValue = 0;
                instance.TempReactionValue = 0;
                instance.TempPriority = 0;
                instance.EntryIdList.Clear();
            }
        }
    }
}
