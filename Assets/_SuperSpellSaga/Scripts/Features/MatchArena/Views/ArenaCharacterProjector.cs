/*
 * Drives the arena view of one player's hero. Setup spawns the character and a hidden defeat
 * effect under the hero anchor and passes the player to each active child IPlayerView; from then
 * on the owner filters the global signals. Handlers for casting, input, queue, lock-in and
 * active-spell signals update private flags, and UpdateAnimation folds those flags into the
 * animator's casting and active-spell state, while hits, victory and defeat trigger one-shot
 * reactions. Listeners are added in Start and removed in OnDestroy, and the handlers use
 * characterInstance, so Setup must run before those signals reach this object.
 */
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Common.View.Anchors;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views
{
    public class ArenaCharacterProjector : MonoBehaviour
    {
        public Transform EffectContainer => effectContainer;
        public AnchorComponent EntrySpawnAnchor => entrySpawnAnchor;
        public AnchorComponent ActiveSpellAnchor => activeSpellAnchor;
        public MatchCharacter Character => characterInstance;
        
        [SerializeField] private Transform effectContainer;
        [SerializeField] private AnchorComponent entrySpawnAnchor;
        [SerializeField] private AnchorComponent activeSpellAnchor;
        [SerializeField] private HeroAnchor heroAnchor;
        
        /// <summary>
        /// Seconds after the PlayerKilledSignal before the hero object is hidden; counted alongside
        /// defeatEffectSpawnDelay, not after it.
        /// </summary>
        [SerializeField] private float heroDefeatHideDelay = 0.5f;
        [SerializeField] private float defeatEffectSpawnDelay = 0.5f;
        
        /// <summary>
        /// The player this projector shows; every owner-filtered handler compares against it, so it
        /// stays null until Setup runs.
        /// </summary>
        private SuperSpellPlayer owner;
        
        private MatchCharacter characterInstance;
        private GameObject defeatEffect;
        
        private bool isCastingRunning;
        /// <summary>
        /// Lock-ins that passed validation but have not yet been answered by
        /// SpellChainLockedInSignal or SpellChainLockInFailedSignal; kept at zero or above.
        /// </summary>
        private int runningSpellChainLockIns;
        private bool isInputRunning;
        private bool hasQueuedSpells;
        private bool isActiveSpellRunning;
        /// <summary>
        /// Forwarded to the animator's FinishCast bool; set when a cast finishes and cleared once
        /// casting is no longer shown or an active spell starts.
        /// </summary>
        private bool showCastFinishAnimation;
        
        /// <summary>
        /// Set only on the match winner's projector, so HideWinnerHeroSignal hides that hero and no
        /// other.
        /// </summary>
        private bool isWinnerHero;

        private void Start()
        {
            GlobalContext.GetSignal<SpellChainUpdatedSignal>().AddListener(OnSpellChainUpdated);
            GlobalContext.GetSignal<SpellChainLockedInSignal>().AddListener(OnSpellChainLockedIn);
            GlobalContext.GetSignal<SpellChainLockInFailedSignal>().AddListener(OnSpellChainLockedInFailed);
            GlobalContext.GetSignal<SpellCastStartedSignal>().AddListener(OnSpellCastStarted);
            GlobalContext.GetSignal<SpellCastFinishedSignal>().AddListener(OnSpellCastFinished);
            
            GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(OnMatchFinished);
            GlobalContext.GetSignal<SpellHitReceivedSignal>().AddListener(OnSpellHitReceived);
            GlobalContext.GetSignal<PlayerGridInputStartedSignal>().AddListener(OnPlayerInputStarted);
            GlobalContext.GetSignal<PlayerGridInputFinishedSignal>().AddListener(OnPlayerInputFinished);
            GlobalContext.GetSignal<PlayerKilledSignal>().AddListener(OnPlayerDefeated);
            
            GlobalContext.GetSignal<ActiveSpellEffectSetSignal>().AddListener(OnActiveSpellSet);
            GlobalContext.GetSignal<ActiveSpellEffectTimedOutSignal>().AddListener(OnActiveSpellTimedOut);
            GlobalContext.GetSignal<ActiveSpellEffectCanceledSignal>().AddListener(OnActiveSpellCanceled);
            
            GlobalContext.GetSignal<PlayerCastQueueUpdatedSignal>().AddListener(OnCastQueueUpdated);
            GlobalContext.GetSignal<HideWinnerHeroSignal>().AddListener(OnHideWinnerHero);
        }

        protected void OnDestroy()
        {
            GlobalContext.GetSignal<SpellChainUpdatedSignal>().RemoveListener(OnSpellChainUpdated);
            GlobalContext.GetSignal<SpellChainLockedInSignal>().RemoveListener(OnSpellChainLockedIn);
            GlobalContext.GetSignal<SpellChainLockInFailedSignal>().RemoveListener(OnSpellChainLockedInFailed);
            GlobalContext.GetSignal<SpellCastStartedSignal>().RemoveListener(OnSpellCastStarted);
            GlobalContext.GetSignal<SpellCastFinishedSignal>().RemoveListener(OnSpellCastFinished);
            
            GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);
            GlobalContext.GetSignal<SpellHitReceivedSignal>().RemoveListener(OnSpellHitReceived);
            GlobalContext.GetSignal<PlayerGridInputStartedSignal>().RemoveListener(OnPlayerInputStarted);
            GlobalContext.GetSignal<PlayerGridInputFinishedSignal>().RemoveListener(OnPlayerInputFinished);
            GlobalContext.GetSignal<PlayerKilledSignal>().RemoveListener(OnPlayerDefeated);
            
            GlobalContext.GetSignal<ActiveSpellEffectSetSignal>().RemoveListener(OnActiveSpellSet);
            GlobalContext.GetSignal<ActiveSpellEffectTimedOutSignal>().RemoveListener(OnActiveSpellTimedOut);
            GlobalContext.GetSignal<ActiveSpellEffectCanceledSignal>().RemoveListener(OnActiveSpellCanceled);
            
            GlobalContext.GetSignal<PlayerCastQueueUpdatedSignal>().RemoveListener(OnCastQueueUpdated);
            GlobalContext.GetSignal<HideWinnerHeroSignal>().RemoveListener(OnHideWinnerHero);
        }

        private void OnCastQueueUpdated(SuperSpellPlayer player)
        {
            if (player == owner)
            {
                var matchCastModel = GlobalContext.GetModel<IMatchCastModel>();
                // Only the flag is refreshed here; the animator sees the new value at the next
                // UpdateAnimation call from another handler.
                hasQueuedSpells = matchCastModel.HasSpellsInQeue(player);
            }
        }

        private void OnSpellChainLockedInFailed(ISpellChain spellChain)
        {
            if (spellChain.Owner == owner)
            {
                // Clamping at zero keeps the counter valid if a result arrives for a lock-in this
                // projector never counted.
                runningSpellChainLockIns = Mathf.Max(0, runningSpellChainLockIns - 1);
                UpdateAnimation();
            }
        }

        /// <summary>
        /// Success and failure end a pending lock-in the same way: the counter drops by one and the
        /// animation is refreshed.
        /// </summary>
        private void OnSpellChainLockedIn(ISpellChain spellChain)
        {
            if (spellChain.Owner == owner)
            {
                runningSpellChainLockIns = Mathf.Max(0, runningSpellChainLockIns - 1);
                UpdateAnimation();
            }
        }

        private void OnSpellChainUpdated(ISpellChain spellChain, EActionTypes actionType)
        {
            // Only LockIn updates for this owner's chain start a pending lock-in; other action
            // types are ignored.
            if (actionType != EActionTypes.LockIn)
            {
                return;
            }

            if (spellChain.Owner != owner)
            {
                return;
            }

            var inputService = GlobalContext.GetService<MatchInputService>();
            // A chain the input service reports as invalid does not raise the counter, so it never
            // switches on the casting pose.
            var isValid = inputService.IsSpellChainValid(spellChain, true);
            if (!isValid)
            {
                return;
            }

            runningSpellChainLockIns += 1;
            UpdateAnimation();
        }
        
        private void UpdateAnimation()
        {
            // An active spell overrides every other source; otherwise any one of the four keeps
            // casting on. Example: isActiveSpellRunning false, isCastingRunning false,
            // hasQueuedSpells true gives showCasting true; with isActiveSpellRunning true it is
            // false whatever the rest are.
            var showCasting = !isActiveSpellRunning && (isCastingRunning || isInputRunning || hasQueuedSpells || runningSpellChainLockIns > 0);
            characterInstance.Animator.SetCasting(showCasting, showCastFinishAnimation);
            characterInstance.Animator.SetActiveSpellRunning(isActiveSpellRunning);
            
            // The finish flag is sent once together with casting off and then cleared, so a later
            // casting-off update does not replay it; while casting stays on, the flag is kept.
            if (!showCasting)
            {
                showCastFinishAnimation = false;
            }
        }

        public void Setup(SuperSpellPlayer player, MatchCharacter characterPrefab, GameObject defeatEffectPrefab)
        {
             // The defeat effect is parented under the hero anchor and stays hidden until
             // ShowDefeatEffect activates it after a defeat.
             defeatEffect = Object.Instantiate(defeatEffectPrefab, heroAnchor.transform, false);
             defeatEffect.SetActive(false);
            
            // Any earlier character instance is destroyed before the new prefab instance replaces
            // it.
            DisposeCharacter();
            characterInstance = Object.Instantiate(characterPrefab);
            
            heroAnchor.SetHero(characterInstance, -1f);
            owner = player;
            // Each active IPlayerView on this object or its children is told which player to show.
            foreach (var playerView in GetComponentsInChildren<IPlayerView>())
            {
                playerView.SetPlayer(player);
            }
        }
        
        private void DisposeCharacter()
        {
            if (characterInstance != null)
            {
                Destroy(characterInstance.gameObject);
            }
        }

        private void OnMatchFinished(MatchResultVO result)
        {
            // Only the winner's projector plays victory and remembers that it won; the others keep
            // their state.
            if (result.Winner != owner)
            {
                return;
            }

            isWinnerHero = true;
            characterInstance.Animator.TriggerVictory();
        }

        private void OnSpellCastFinished(SpellCastVO cast)
        {
            if (cast.Caster != owner)
            {
                return;
            }
            
            isCastingRunning = false;
            // Casting ends here, but the finish flag is raised so UpdateAnimation can pass the
            // cast-finish pose to the animator.
            showCastFinishAnimation = true;
            UpdateAnimation();
        }

        private void OnSpellCastStarted(SpellCastVO castVo)
        {
            if (castVo.Caster != owner)
            {
                return;
            }

            isCastingRunning = true;
            UpdateAnimation();
        }

        private void OnSpellHitReceived(bool withDamage, SpellCastVO spellCastVo)
        {
            // The hit animation plays when the owner is among the cast's targets, whether or not
            // the hit dealt damage.
            var target = spellCastVo.Targets.FirstOrDefault(targetVo => targetVo.Player == owner);
            if (target == null)
            {
                return;
            }
            
            characterInstance.Animator.TriggerGetHit();
        }

        private void OnPlayerDefeated(SuperSpellPlayer player)
        {
            if (player != owner)
            {
                return;
            }
            
            var timerService = GlobalContext.GetService<TimerService>();
            // Two independent timers: the effect appears after defeatEffectSpawnDelay and the hero
            // hides after heroDefeatHideDelay, both half a second by default.
            timerService.AddTimer(ShowDefeatEffect, defeatEffectSpawnDelay);
            timerService.AddTimer(HideHero, heroDefeatHideDelay);
        }

        private void ShowDefeatEffect()
        {
            // Unity's overloaded null check also skips an object that was destroyed before the
            // timer fired.
            if (defeatEffect != null)
            {
                defeatEffect.SetActive(true);
            }
        }

        private void HideHero()
        {
            // The same guard applies to the character, which DisposeCharacter may have destroyed
            // in the meantime.
            if (characterInstance != null)
            {
                characterInstance.gameObject.SetActive(false);
            }
        }
        
        private void OnPlayerInputStarted()
        {
            // The input signals carry no player, so they are applied only on the projector whose
            // owner is the local player.
            if (owner.IsLocalPlayer)
            {
                isInputRunning = true;
                UpdateAnimation();
            }
        }

        private void OnPlayerInputFinished()
        {
            if (owner.IsLocalPlayer)
            {
                isInputRunning = false;
                UpdateAnimation();
            }
        }

        private void OnActiveSpellSet(ActiveSpell activeSpell)
        {
            if (activeSpell.SpellData.Caster != owner)
            {
                return;
            }
            
            // Starting an active spell drops any pending finish animation; the active-spell state
            // then takes over the animator.
            showCastFinishAnimation = false;
            isActiveSpellRunning = true;
            UpdateAnimation();
        }
        
        /// <summary>
        /// Cancellation and timeout both end the active spell, letting UpdateAnimation fall back to
        /// the casting sources.
        /// </summary>
        private void OnActiveSpellCanceled(ActiveSpell activeSpell)
        {
            if (activeSpell.SpellData.Caster != owner)
            {
                return;
            }
            
            isActiveSpellRunning = false;
            UpdateAnimation();
        }

        private void OnActiveSpellTimedOut(ActiveSpell activeSpell)
        {
            if (activeSpell.SpellData.Caster != owner)
            {
                return;
            }
            
            isActiveSpellRunning = false;
            UpdateAnimation();
        }

        private void OnHideWinnerHero()
        {
            // Projectors of players that did not win ignore this signal.
            if (isWinnerHero)
            {
                heroAnchor.SetVisible(false);
            }
        }
    }
}
