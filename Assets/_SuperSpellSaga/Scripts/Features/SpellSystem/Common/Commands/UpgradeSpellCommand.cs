/*
 * Upgrades a spell by one level for its owning hero. After it checks the spell and the user's hard
 * currency, it sends the upgrade request to the backend and, in the same call, applies the change
 * locally. The local pass records before and after values in a SpellUpgradeResult, grants the hero
 * XP, deducts soft currency, updates profile stats and dispatches signals. The request's outcome
 * is reported on its own through the success and failure handlers.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Signals;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Core.Extensions;
using Galbezo.Scripts.Logger;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class UpgradeSpellCommand : GameUtilities.Communication.Commands.api.ICommand<SpellVO>
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(UpgradeSpellCommand));

        #region IMPLEMENT ICommand<SpellVO>

        public void Execute(SpellVO spell)
        {
            if (spell == null)
            {
                LOGGER.LogError("Trying to upgrade spell which is null!");
                return;
            }

            if (!spell.HasNextLevel())
            {
                LOGGER.LogError("Spell has no more upgrades!");
                return;
            }

            User user = GlobalContext.GetModel<IGameState>().User;

            // Only a negative hard-currency balance blocks the upgrade; a balance of zero passes,
            // and soft currency is not checked at this point.
            if (user.HardCurrency.Amount < 0)
            {
                GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.NegativeCurrencies, null, true, false);
                return;
            }

            // The request runs asynchronously, and the statements after this chain do not wait for
            // its result before changing the local models.
            UpgradeSpellBackendRequest.SendRequest(spell.Owner.Owner.Id, spell.Id)
                .Then(() => { OnSpellUpgraded(spell); })
                .Catch(OnFailed)
                .Done();

            var spellUpgradeResult = new SpellUpgradeResult();
            spellUpgradeResult.Spell = spell;
            // Captured before UpgradeSpell is called, so it holds the old level.
            spellUpgradeResult.PreviousSpellLevel = spell.Level;

            // The upgrade cost and the required hero XP are read while the spell and hero still
            // hold their old level and XP.
            SpellUpgradeCost upgradeCost = spell.GetUpgradeCost();
            Hero hero = spell.Owner.Owner;

            spellUpgradeResult.ConsumedSpellPoints = upgradeCost.SpellPoints;
            spellUpgradeResult.EarnedHeroXp = upgradeCost.XpForHero;
            spellUpgradeResult.RequiredHeroXp = (int) hero.GetRequiredXpForLevelUp();

            spellUpgradeResult.PreviousHeroLevel = hero.Level;
            spellUpgradeResult.PreviousHeroXp = hero.Xp;

            spell.UpgradeSpell();

            spellUpgradeResult.NewSpellLevel = spell.Level;

            // XP is added after the spell upgrade, and NewHeroLevel is read afterwards, so a
            // level-up caused by this XP shows as NewHeroLevel differing from PreviousHeroLevel.
            hero.AddXp(upgradeCost.XpForHero);

            spellUpgradeResult.NewHeroLevel = hero.Level;
            spellUpgradeResult.Hero = hero;

            user.SoftCurrency.Substract(upgradeCost.SoftCurrency);

            GlobalContext.GetSignal<HeroUpdatedSignal>().Dispatch(hero);

            PlayerStat spellLevelReached = user.PublicProfile.GetStat(EPlayerStatTypes.SpellLevelReached);
            // The stat is only ever raised. A score of 5 with new level 4 stays at 5, while a
            // score of 3 with level 4 becomes 4. A missing stat is skipped.
            if (spellLevelReached != null && spellLevelReached.Score < spellUpgradeResult.NewSpellLevel)
            {
                spellLevelReached.OverrideCounter(spellUpgradeResult.NewSpellLevel);
            }

            PlayerStat spellUpgraded = user.PublicProfile.GetStat(EPlayerStatTypes.SpellUpgraded);
            // Adds one to the upgrade count; the null-conditional skips profiles that lack this
            // stat.
            spellUpgraded?.OverrideCounter(spellUpgraded.Score + 1);

            // These signals go out after every model change above, so listeners see the updated
            // spell, hero and user.
            GlobalContext.GetSignal<SpellUpgradedSignal>().Dispatch(spellUpgradeResult);

            GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(user);
        }

        /// <summary>
        /// Dispatches the exception tagged with UpgradeSpellBackendRequest as the type argument.
        /// </summary>
        private void OnFailed(Exception exception)
        {
            GlobalContext.GetSignal<BackendRequestFailedSignal>()
                .Dispatch<UpgradeSpellBackendRequest>(exception);
        }

        /// <summary>
        /// Runs only when the backend request succeeds, which is separate from the
        /// SpellUpgradedSignal that Execute has already dispatched.
        /// </summary>
        private void OnSpellUpgraded(SpellVO spell)
        {
            GlobalContext.GetSignal<SpellUpgradeFinishedSignal>()
                .Dispatch(spell);
        }

        #endregion

    }
}
