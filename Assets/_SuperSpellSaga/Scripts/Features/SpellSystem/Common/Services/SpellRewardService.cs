/*
 * Tracks which spell slot definitions the user already owns, and warns before rewards that would
 * add spell points to a full spell inventory. The owned-id set is seeded from the loaded user's
 * heroes when UserLoadedSignal fires, grows through MarkSpellAsReceived, and is read by
 * IsNewSpell. The one-argument IsSpellInventoryFull turns a reward's SPELL_POINTS pairs into
 * target heroes for the overload, which scans their spells. ShowSpellInventoryFullWarning either
 * opens a confirmation popup or confirms straight away.
 */
using Assets.GameToolBox.GameUtilities.Features.Storage;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Options;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.API.Events;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;
using System;
using System.Collections.Generic;


namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services
{
    public class SpellRewardService : IService
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SpellRewardService));

        /// <summary>
        /// Spell slot definition ids counted as received; as a set, repeated ids collapse to one.
        /// </summary>
        private readonly HashSet<int> unlockedSpellIds;

        public SpellRewardService()
        {
            unlockedSpellIds = new HashSet<int>();
            // Subscribed in the constructor so the set is seeded from the user's heroes once the
            // user is loaded; ids marked earlier stay in the set.
            GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(OnUserLoaded);
        }

        public void MarkSpellAsReceived(int slotDefinitionId)
        {
            // HashSet.Add returns false for an id already present, so only first-time marks are
            // logged.
            if (unlockedSpellIds.Add(slotDefinitionId))
            {
                LOGGER.LogDebug("Spell marked as unlocked: {0}", slotDefinitionId);
            }
        }

        public bool IsNewSpell(int slotDefinitionId)
        {
            // Any id counts as new until OnUserLoaded or MarkSpellAsReceived has added it.
            return !unlockedSpellIds.Contains(slotDefinitionId);
        }

        public bool IsSpellInventoryFull(RewardDefinition reward)
        {
            // Collects target heroes only from SPELL_POINTS pairs. A definition naming a character
            // targets that hero, while any other definition or an empty DefinedRewards list
            // targets every hero. Without spell-point pairs the list stays empty and the overload
            // returns false.
            if (reward == null) return false;

            List<Hero> targetedHeros = new List<Hero>();

            foreach (RewardPair rewardPair in reward.RewardList)
            {
                if (rewardPair.RewardType == ERewardType.SPELL_POINTS)
                {
                    if (rewardPair.DefinedRewards.Count > 0)
                    {
                        foreach (DefinedReward definedReward in rewardPair.DefinedRewards)
                        {
                            if (definedReward.Definition is CharacterDefinition)
                            {
                                CharacterDefinition def = (definedReward.Definition as CharacterDefinition);
                                targetedHeros.Add(GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHero(def.Id));
                            }
                            else
                            {
                                targetedHeros.AddRange(GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes());
                            }
                        }
                    }
                    else
                    {
                        targetedHeros.AddRange(GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes());
                    }
                }
            }

            return IsSpellInventoryFull(reward, targetedHeros.ToArray());
        }


        public bool IsSpellInventoryFull(RewardDefinition reward, params Hero[] targetHeroes)
        {
            if (reward == null) return false;

            // A missing reward, no target heroes or IgnoreInventoryWarning all mean no warning is
            // needed.
            if (targetHeroes == null || targetHeroes.Length == 0) return false;

            if(reward.SpellpointRewardDetails != null
             &&reward.SpellpointRewardDetails.IgnoreInventoryWarning)
            {
                return false;
            }

            // The mana filter applies only when details exist and ManaFilter has at least one
            // entry.
            bool useManaFilter = reward.SpellpointRewardDetails != null 
                              && reward.SpellpointRewardDetails.ManaFilter != null 
                              && reward.SpellpointRewardDetails.ManaFilter.Length > 0;

            List<int> spellCategoryIds = new List<int>();
            int validHeroCount = 0;
            foreach (Hero hero in targetHeroes)
            {
                if (hero != null && !hero.IsLocked())
                {
                    validHeroCount += 1;
                    foreach (SpellVO spellVo in hero.SpellTree.SpellList)
                    {
                        if (useManaFilter)
                        {
                            int matches = 0;
                            foreach (ManaDefinition mana in reward.SpellpointRewardDetails.ManaFilter)
                            {
                                if (mana.Id == spellVo.SpellDefinition.ManaType.Id)
                                {
                                    matches += 1;
                                }
                            }

                            // A spell whose mana type matches no filter entry is skipped entirely:
                            // it is neither checked for a full inventory nor counted toward
                            // categories.
                            if (matches <= 0) continue;
                        }

                        if (spellVo.IsInventoryFull())
                            return true;

                        if (!spellCategoryIds.Contains(spellVo.SpellDefinition.Category.Id))
                        {
                            spellCategoryIds.Add(spellVo.SpellDefinition.Category.Id);
                        }
                    }
                }
            }

            // When every given hero is null or locked the result is true, unlike an empty hero
            // array, which returned false above.
            if (validHeroCount <= 0) return true;

            if (useManaFilter)
            {
                // Only the length of MinCount is used. With three MinCount entries and spells from
                // two distinct categories, the method returns true.
                int minCategoryCount = reward.SpellpointRewardDetails.MinCount.Length;
                if (spellCategoryIds.Count < minCategoryCount)
                    return true;
            }

            return false;
        }

        public void ShowSpellInventoryFullWarning(Action confirmedCallback, Action canceledCallback = null)
        {
            if (GlobalContext.GetService<GameOptionsService>().GetOption("spellsFullWarning", true))
            {
                List<object> goldValues = new List<object>();
                // One localized gold value per spell category, in database order, becomes the
                // message's format arguments.
                foreach (SpellCategoryDefinition def in GlobalContext.GetModel<GameDatabaseModel>().Database.SpellDatabase.SpellCategories)
                {
                    goldValues.Add(new LocalizedNumber((int) def.GoldValue));
                }

                // The listener links the popup's show-once toggle to the option. DisableWarning
                // only sets a flag, and the option is switched off when Ok is pressed with that
                // flag set. Cancel calls canceledCallback directly, so the choice is not stored.
                WarningPopupListener listener = new WarningPopupListener();
                listener.ConfirmedCallback = confirmedCallback;
                listener.DisableWarningCallback = OnDontShowWarningAgain;

                PopUpDialogContext popupContext = new PopUpDialogContext();
                popupContext.HeaderText = new LocalizedText("label_spellInventoryFull_popUpHeader");
                popupContext.MessageText = new LocalizedText("label_spellInventoryFull_popUpMessage", goldValues.ToArray());
                popupContext.ShowOnceCallback = listener.DisableWarning;
                popupContext.AddButton(DefaultPopUpButtonLabels.Ok, listener.OnConfirmed);
                popupContext.AddButton(DefaultPopUpButtonLabels.Cancel, canceledCallback);

                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(popupContext);
            }
            else
            {
                // With the warning option off the confirmation runs at once, so confirmedCallback
                // must not be null here.
                confirmedCallback.Invoke();
            }
        }

        private void OnDontShowWarningAgain()
        {
            GlobalContext.GetService<GameOptionsService>().SetOption("spellsFullWarning", false);
        }

        private void OnUserLoaded(User user)
        {
            // Every deck slot's spell id is added regardless of lock state, while spells from
            // SpellList are added only when unlocked.
            foreach (Hero hero in user.HeroStorage.GetHeroes())
            {
                foreach (DeckSlot deckSlot in hero.SpellTree.DeckSlots)
                {
                    unlockedSpellIds.Add(deckSlot.Spell.SpellSlotDefinitionId);
                }
                foreach (SpellVO spell in hero.SpellTree.SpellList)
                {
                    if(!spell.IsLocked())
                        unlockedSpellIds.Add(spell.SpellSlotDefinitionId);
                }
            }
            LOGGER.LogDebug("{0} spells unlocked.", unlockedSpellIds.Count);
        }

        private class WarningPopupListener
        {
            public Action ConfirmedCallback
            {
                get;
                set;
            }
            public Action DisableWarningCallback
            {
                get;
                set;
            }

            private bool disableWarning;

            public void OnConfirmed()
            {
                ConfirmedCallback?.Invoke();

                if (disableWarning)
                {
                    DisableWarningCallback?.Invoke();
                }
            }

            public void DisableWarning()
            {
                disableWarning = true;
            }
        }
    }
}
