/*
 * Answers questions about unlock-token costs, unlockability and affordability for spells, and
 * starts token unlocks. The cost comes from the category's SpellUnlockCosts list, indexed by the
 * hero's SpellUnlockCounter. A spell is unlockable when the spell's own check passes, its hero is
 * not locked and the UNLOCK_TOKENS feature is UNLOCKED; it is purchasable when it is unlockable
 * and the game state's token balance covers the cost. UnlockSpell hands the request to
 * SpellUnlockHandler and opens the unlock dialog with the resulting promise.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.UnlockTokens.Handlers;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using RSG;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.UnlockTokens
{
    public class UnlockTokenService : IService
    {
        private readonly SpellUnlockHandler unlockHandler;

        public UnlockTokenService ()
        {
            this.unlockHandler = new SpellUnlockHandler();
        }

        /***
         * Gets the required spell unlock tokens for the next unlock of the spell id.
         */
        public int GetRequiredTokens (SpellVO spell)
        {
            return this.GetRequiredTokens(spell.Owner.Owner, spell.SpellDefinition.Category);
        }

        /***
         * Gets the required spell unlock tokens for the next unlock of a spell category.
         */
        public int GetRequiredTokens (Hero hero, SpellCategoryDefinition category)
        {
            List<int> unlockCosts = category.SpellUnlockCosts;
            if (unlockCosts.Count > 0)
            {
                // The counter is clamped into the list, so counters past the end keep paying the
                // last cost. Example: with costs [10, 20, 40], counter 1 gives 20, counter 5 gives
                // 40, and a negative counter gives 10.
                int clampedCounter = Mathf.Clamp(hero.SpellUnlockCounter, 0, unlockCosts.Count - 1);
                return unlockCosts[clampedCounter];
            }
            // A category with no costs unlocks for 0 tokens.
            return 0;
        }

        /***
         * Checks if the spell is unlockable.
         */
        public bool IsSpellUnlockable (SpellVO spell)
        {
            // Beyond SpellUnlockHandler's pre-checks, this also requires the UNLOCK_TOKENS feature
            // to be UNLOCKED; the && chain stops at null before any member is read.
            return spell != null && spell.IsUnlockable() && !spell.Owner.Owner.IsLocked() &&
                   GlobalContext.GetService<FeatureService>().HasStatus(EFeatures.UNLOCK_TOKENS, EFeatureStatus.UNLOCKED);
        }

        /***
         * Checks if the spell is purchaseable.
         */
        public bool IsSpellUnlockPurchaseable (SpellVO spell)
        {
            return this.IsSpellUnlockable(spell) && this.CanUnlockBePurchased(spell);
        }

        /***
         * Checks if the spell unlock can be purchased.
         */
        public bool CanUnlockBePurchased (SpellVO spell)
        {
            return this.GetUnlockTokens() >= this.GetRequiredTokens(spell);
        }

        public bool HasPurchaseableUnlock (Hero hero)
        {
            // A LOCKED feature returns early; any other status that is not UNLOCKED still yields
            // false through IsSpellUnlockable.
            if (GlobalContext.GetService<FeatureService>().HasStatus(EFeatures.UNLOCK_TOKENS, EFeatureStatus.LOCKED))
            {
                return false;
            }
            foreach (SpellVO spell in hero.SpellTree.SpellList)
            {
                if (this.IsSpellUnlockPurchaseable(spell))
                {
                    return true;
                }
            }
            return false;
        }
        
        /***
         * Checks if a spell scroll can be unlocked.
         */
        public bool HasUnlockableSpell (SpellTreeVO spellTree)
        {
            // Returns at the first unlockable spell; the token balance plays no part here.
            foreach (SpellVO spell in spellTree.SpellList)
            {
                if (this.IsSpellUnlockable(spell))
                {
                    return true;
                }
            }
            return false;
        }
        
        /***
         * Gets all spell scrolls that can be unlocked.
         */
        public void GetUnlockableSpells (Hero hero, List<SpellVO> container)
        {
            // A locked hero adds nothing. The container is appended to, not cleared, so the caller
            // decides what it holds beforehand.
            if (hero.IsLocked())
            {
                return;
            }
            foreach (SpellVO spell in hero.SpellTree.SpellList)
            {
                if (this.IsSpellUnlockable(spell))
                {
                    container.Add(spell);
                }
            }
        }

        public void UnlockSpell (SpellVO spell)
        {
            // The request is started even when a check fails, since the handler then returns a
            // rejected promise; no indicator is requested.
            IPromise<Meta.Rewards.Reward> unlockRequest = this.unlockHandler.UnlockSpell(spell, false);

            // The dialog receives the request's promise, so it can react to success as well as to
            // rejection.
            SpellUnlockDialogContext context = new SpellUnlockDialogContext(spell.SpellDefinition, unlockRequest);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SpellUnlockDialog>(context);
        }

        public int GetUnlockTokens ()
        {
            return GlobalContext.GetModel<IGameState>().User.UnlockTokens;
        }
    }
}
