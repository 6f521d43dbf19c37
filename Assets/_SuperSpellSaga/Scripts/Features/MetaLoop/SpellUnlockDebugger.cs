/*
 * Editor test harness for the spell unlock dialog. TestDialog opens the dialog for the serialized
 * Spell with a new pending reward promise. ResolvePromise later completes that promise with a
 * reward built from the current user, and does nothing unless TestDialog ran first. The dialog's
 * finished callback only writes a log line.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;
using RSG;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class SpellUnlockDebugger : MonoBehaviour
    {
        public SpellDefinition Spell;
        
        private Promise<Reward> runningPromise = null;

        [ExposeToEditor]
        private void TestDialog()
        {
            // Replaces any earlier promise without resolving it.
            this.runningPromise = new Promise<Reward>();
            
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch(
                new SpellUnlockDialogContext(this.Spell, this.runningPromise) { FinishedCallback = this.OnDialogFinished });
        }

        [ExposeToEditor]
        private void ResolvePromise()
        {
            if (this.runningPromise != null)
            {
                
                // One snapshot of the current user is passed as both profile arguments; the reward
                // gets -1, SPELL_UNLOCK and an empty detail array.
                var playerProfileSnapshot = new PlayerProfileSnapshot(GlobalContext.GetModel<IGameState>().User);
                this.runningPromise.Resolve(new Reward(-1, EConditionType.SPELL_UNLOCK, playerProfileSnapshot, playerProfileSnapshot,
                    Array.Empty<RewardDetail>()));
                // Cleared so a second ResolvePromise is a no-op until TestDialog creates a new
                // promise.
                this.runningPromise = null;
            }
        }

        private void OnDialogFinished()
        {
            Debug.Log("Dialog finished!");
        }
    }
}
