/*
 * Builds a tree of debug cheats when constructed and searches it by keyword. The constructor
 * stores the account level and then registers every cheat group. A group is kept only when its
 * required level does not rank above that account level. Each kept group is placed under a
 * slash-separated path of Category nodes, and any missing node is created on the way. FindCheats
 * hands a word filter to the root, which walks the tree depth-first and collects every cheat whose
 * name contains all the words. The hero and skin entries are generated from the character database
 * and localization service at construction, so they reflect what those held at that moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZendeskSDK;
using Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Events;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AchievementTest;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.GameRating;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Presentation;
using Assets._SuperSpellSaga.Scripts.Features.Replays.View;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Native;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Notifications.Cheats;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Fabric.Crashlytics;
using UTNotifications;
using Registries = GameUtilities.Communication.Registries;

namespace Assets._SuperSpellSaga.Scripts.Cheats
{
    /// <summary>
    /// Holds one cheat tree per instance, fixed at construction; nothing here adds or removes
    /// cheats afterwards.
    /// </summary>
    public class GameCheater
    {
        /// <summary>
        /// Shared static logger, used by the connectivity, notification and reward-collection
        /// actions below.
        /// </summary>
        private static readonly IGalbezoLogger LOGGER = Galbezo.Scripts.Logger.LogManager.GetLogger(typeof (GameCheater));

        /// <summary>
        /// Top node, named "Cheats" with no parent; groups registered with an empty path are
        /// attached directly here.
        /// </summary>
        public readonly Category Root;
        /// <summary>
        /// Compared against each group's required level using the enum's ordering to decide whether
        /// that group is registered at all.
        /// </summary>
        public readonly EAccountLevels AccountLevel;

        /// <summary>
        /// AccountLevel and Root must both be assigned before RegisterCheats runs, because the
        /// level gate reads the first and path resolution starts from the second.
        /// </summary>
        public GameCheater(EAccountLevels accountLevel)
        {
            this.AccountLevel = accountLevel;
            this.Root = new Category("Cheats", null);

            // Registration reads the global context while building hero and skin lists, so the
            // models and services it queries must already be available when a GameCheater is
            // created.
            RegisterCheats();
        }

        /// <summary>
        /// The caller's list is reused across queries and cleared first, so results from an earlier
        /// search never linger in it.
        /// </summary>
        public void FindCheats(String filter, List<ICheat> container)
        {
            container.Clear();

            // A null or empty filter yields an empty result, not the whole tree.
            if (String.IsNullOrEmpty(filter))
            {
                return;
            }

            // The filter is lower-cased and split on spaces, so "rank up" becomes the words rank
            // and up and matches "Rank Up" and "Rank up x10" but not "Rank down".
            CheatFilter cheatFilter = new CheatFilter(filter);
            // Results come in tree order: a category's own cheats in insertion order, then each
            // subcategory in turn.
            Root.FindCheats(cheatFilter, container);
        }

        /// <summary>
        /// Call order sets the order of cheats within a category and the order in which
        /// subcategories are first created. Repeated calls with the same path, such as "Economy" or
        /// "Misc", append to the same node, and an empty path targets Root.
        /// </summary>
        private void RegisterCheats()
        {
            this.RegisterCheats("", EAccountLevels.DEVELOPER,
                                new ICheat[] {new FinishTutorialCheat()});
            
            this.RegisterCheats("", EAccountLevels.DEVELOPER,
                                new ICheat[] {new UnlockEverythingCheat()});
            
            // Opening the match setup dialog goes through OpenDialogSignal with the dialog type as
            // the generic argument.
            this.RegisterCheats("", EAccountLevels.DEVELOPER,
                                new ICheat[]
                                {
                                    new DelegatedCheat("Cheat a fight",
                                                       () =>
                                                       {
                                                           Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<
                                                               MatchSetupDialog>();
                                                       })
                                });

            // Only dispatches ReloadGameSignal; the actual reload is done by whatever listens to
            // that signal.
            this.RegisterCheats("", EAccountLevels.DEVELOPER, 
                                new ICheat[]
                                {
                                    new DelegatedCheat("Reload game", () =>
                                    {
                                        // ReloadGame
                                        Registries.impl.GlobalContext.GetSignal<ReloadGameSignal>().Dispatch();
                                    })
                                });

            this.RegisterCheats("", EAccountLevels.DEVELOPER,
                                new ICheat[] {new ReloadMenuCheat()});

            this.RegisterCheats("", EAccountLevels.DEVELOPER,
                                new ICheat[] {new ResetAccountCheat()});

            // BuildHeroUnlockCheats is evaluated as an argument before RegisterCheats checks the
            // level, so the character database is read even when this group is then dropped. The
            // path creates Heroes and then Unlock under it, and the next call reuses that same
            // Heroes node.
            this.RegisterCheats("Heroes/Unlock", EAccountLevels.TESTER, BuildHeroUnlockCheats());
            this.RegisterCheats("Heroes", EAccountLevels.TESTER, new ICheat[]
            {
                new SimpleBackendCheat("Unlock all heroes", "unlockHeroes"),
                new SimpleBackendCheat("Unlock all spells", "unlockSpells"),
                new SimpleBackendCheat("Unlock all skins", "unlockAllSkins"),
            });

            // The same command name is registered three times with the integer arguments 1, -1 and
            // 10; only that value and the label tell the three entries apart.
            this.RegisterCheats("Heroes/Active Hero", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new ActiveHeroCheat("Unlock spells", "unlockSpellsForHero"),
                new ActiveHeroCheat("Get Spells points", "getSpellPoints"),
                new ActiveHeroCheat("Get Runes", "getRunes"),
                new ActiveHeroCheat("Level Up", "levelUpHero"),
                new ActiveHeroCheat("Max level", "maxHeroLevel"),
                new ActiveHeroCheat("Rank Up", "changeHeroRank", 1),
                new ActiveHeroCheat("Rank down", "changeHeroRank", -1),
                new ActiveHeroCheat("Rank up x10", "changeHeroRank", 10),
            });

            // Like the hero list, BuildSkinsCheats runs before the level check, so the database
            // and localization lookups happen for any account level.
            this.RegisterCheats("Heroes/Skins", EAccountLevels.TESTER, BuildSkinsCheats());

            // Progression cheats mix backend commands, dedicated cheat classes and local delegates
            // in one category.
            this.RegisterCheats("Progression", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new WinMatchCheat(),
                new LoseMatchCheat(),
                new SimpleBackendCheat("Get quest", "getQuest"),
                new SimpleBackendCheat("Finish quests", "finishQuests")
                {
                    FinishCallback = () =>
                    {
                        // Runs as the FinishCallback of the "Finish quests" cheat. It dispatches
                        // one MapSlotUpdatedSignal for each map slot currently in the game state,
                        // so every listener of that signal sees every slot again.
                        foreach (MapSlot mapSlot in Registries.impl.GlobalContext.GetModel<IGameState>().User.MapSlots)
                        {
                            Registries.impl.GlobalContext.GetSignal<MapSlotUpdatedSignal>().Dispatch(mapSlot);
                        }
                    }
                },
                new SimpleBackendCheat("Get instant reward", "getInstantReward"),
                new SimpleBackendCheat("Next area", "nextArea"),
                new SimpleBackendCheat("Next stage", "unlockNextStage"),
                new SimpleBackendCheat("Unlock boss", "unlockBossStage"),
                new SimpleBackendWithReloadCheat("Unlock Endgame", "unlockEndgame"),
                new SeasonResetCheat(),
                new UnlockWorldCheat(),
                new DelegatedCheat("Collect engame reward", () =>
                {
                    // Sends one reward request per event returned by the event service, without
                    // waiting for one to finish before the next starts. With three events there
                    // are three requests and up to three log lines.
                    foreach (var gameEvent in Registries.impl.GlobalContext.GetService<GameEventService>().Events.GetAll())
                    {
                        GenerateEndgameRewardRequest.SendRequest(gameEvent.Id).Then(() =>
                        {
                            LOGGER.LogInfo("Season reward collected.");
                        });
                    }
                }),
                new ClearSeasonRewardsCheat()
            });

            // PremiumizeCheat appears twice with values 1000 and 0, giving two separate menu
            // entries backed by the same class.
            this.RegisterCheats("Economy/Currencies", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new SimpleBackendCheat("Hard Currency", "getHardCurrency"),
                new SimpleBackendCheat("Soft Currency", "getSoftCurrency"),
                new SimpleBackendCheat("Credits", "getCredits"),
                new SimpleBackendCheat("Unlock Tokens", "getUnlockTokens"),
                new PremiumizeCheat("Premiumize me", 1000),
                new PremiumizeCheat("Depremiumize me", 0),
                new SimpleBackendCheat("Add renaming token", "addRenamingTokens")
            });

            // Each entry here is a backend command name paired with its label, except
            // ResetSpellRequestCheat, which is its own class.
            this.RegisterCheats("Economy/Rewards", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new SimpleBackendCheat("Reset keys", "resetFreeKeysPackage"),
                new SimpleBackendCheat("Reset idle reward", "resetFreeSpellbookPackage"),
                new SimpleBackendCheat("Reset ad timer", "resetAdTimer"),
                new SimpleBackendCheat("Unlock Friend Bonus", "unlockFriendBonus"),
                new SimpleBackendCheat("Reset win count", "resetWinCountReward"),
                new SimpleBackendCheat("Finish win count", "finishWinCountReward"),
                new SimpleBackendCheat("Reset spell sharing", "resetSpellSharing"),
                new ResetSpellRequestCheat(),
                new SimpleBackendCheat("Add Friend Score", "addFriendBonusScore")
            });


            // This call and the next add to the existing Economy node, so these entries follow the
            // Currencies and Rewards subcategories in registration order but sit directly in
            // Economy.
            this.RegisterCheats("Economy", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new UpdateAchievementsCheat("Complete achievements", 1000, 0)
            });

            this.RegisterCheats("Economy", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new UpdateAchievementsCheat("Reset achievements", 0, 0)
            });

            // Calls RequestEvents on the shared EventService instance fetched from the global
            // context each time the cheat runs.
            this.RegisterCheats("Economy", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Request events", 
                                   () =>Registries.impl.GlobalContext.GetService<EventService>().RequestEvents())
            });


            // Writes the player id to the engine console through Debug.Log rather than through
            // LOGGER.
            this.RegisterCheats("Misc", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Print player id", () => 
                    Debug.Log(Registries.impl.GlobalContext.GetModel<IGameState>().User.PlayerId))
            });

            this.RegisterCheats("Misc", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new UserImportCheat()
            });

            this.RegisterCheats("Misc", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Add Friend", () => Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<AddFriendDialog>())
            });

            // Most entries in this batch only open a dialog by type; the currency entry instead
            // builds its own popup context.
            this.RegisterCheats("Misc", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new SetLogLevelCheat(),
                new SetPapertrailEnabledCheat(),
                new PlayAdCheat(),
                new DelegatedCheat("User Modifications", () => Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<UserModificationDialog>()),
                new DelegatedCheat("Show replays", () => Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ReplayDialog>()),
                new DelegatedCheat("Show Achievements", () => Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<AchievementTestDialog>()),
                new DelegatedCheat("Show Push Notifications", () => Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PushNotificationTestDialog>()),
                new DelegatedCheat("Show Emote selection", () => Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<Features.MetaLoop.EmoteSelection.EmoteSelectionDialog>()),
                new DelegatedCheat("Show Currencies", () =>
                {
                    // A popup context is filled by hand: one Ok button with a null action, a
                    // header and a message. It is then passed along with the PopupDialog dispatch.
                    var dialogContext = new PopUpDialogContext();
                    dialogContext.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, null));
                    dialogContext.HeaderText = new FixedLocalizedText("Currency Symbol Test");
                    dialogContext.MessageText = new FixedLocalizedText("A1:₦₦ A2:łł A3:₽₽ A4:ДинДин A5:฿฿ A6:₴₴ A7:í A8:₫₫ A9:﷼﷼\n"
                        + "B1:££ B2:€€ B3:¢¢ B4:₪₪ B5:₩₩ B6:₭₭ B7:денден B8:₨₨ B9:₮₮\nC1:$$ C2:ƒƒ C3:₼₼ C4:лвлв C5:៛៛ C6:¥¥ C7:₡₡ C8:₱₱ C9:čč C0:؋؋");
                    // The generic Dispatch overload receives the context, so the popup shows
                    // exactly the header, message and button set above.
                    Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(dialogContext);
                }),
                new DelegatedCheat("Show UI Toggler", () => Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<UIToggleDialog>()),
            });

            this.RegisterCheats("Misc", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Get Old FB Account", () => AccountHelper.ShowDefaultAccountRestore(null, null, "FACEBOOK_USER_ID_PLACEHOLDER"))
            });

            this.RegisterCheats("Misc", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Force crash", Crashlytics.Crash)
            });

            this.RegisterCheats("Misc", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Force exception", 
                    () => LOGGER.LogException("TestException", "This is a test exception!"))
            });

            // Only dispatches RateGameSignal; whether a rating prompt appears is decided by its
            // listeners.
            this.RegisterCheats("Misc", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Request Game Rating", 
                    () => Registries.impl.GlobalContext.GetSignal<RateGameSignal>().Dispatch())
            });
            
            // Deletes the stored preference key, so the next read sees no saved value. The key
            // string has to match the one used wherever it is written.
            this.RegisterCheats("Misc", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Reset game rating", 
                    () => PlayerPrefs.DeleteKey("gameRating"))
            });
            
            // Works the same way as the rating reset, for a different preference key.
            this.RegisterCheats("Misc", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Reset user agreement", 
                    () => PlayerPrefs.DeleteKey("userAgreement-v2"))
            });
            
            // Opening the popup changes nothing by itself. Only the "Off" or "On" button calls
            // MockOfflineConnection, with false or true respectively.
            this.RegisterCheats("Misc", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Mock Offline", () =>
                {
                    var dialogContext = new PopUpDialogContext();
                    dialogContext.HeaderText = new FixedLocalizedText("Mock Offline");
                    dialogContext.MessageText = new FixedLocalizedText("This makes all checks from the NetworkService to be mocked as if you were offline.");
                    dialogContext.Buttons.Add(new PopUpDialogButtonVO(new FixedLocalizedText("Off"),
                        () =>
                        {
                            Registries.impl.GlobalContext.GetService<NetworkService>().MockOfflineConnection(false);
                        }));
                    dialogContext.Buttons.Add(new PopUpDialogButtonVO(new FixedLocalizedText("On"),
                        () =>
                        {
                            Registries.impl.GlobalContext.GetService<NetworkService>().MockOfflineConnection(true);
                        }));
                    
                    Registries.impl.GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(dialogContext);
                })
            });
            
            // Debug cheats are registered last, so the Debug category follows Misc under Root.
            this.RegisterDebugCheats();
        }

        /// <summary>
        /// Every group in this method requires DEVELOPER, so none of them are registered for lower
        /// account levels.
        /// </summary>
        private void RegisterDebugCheats()
        {
            
            this.RegisterCheats("Debug", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Connection State", () =>
                {
                    // Each connectivity query result is logged on its own line, formatted into the
                    // {0} placeholder.
                    LOGGER.LogInfo("Connected: {0}", Connectivity.IsConnected());
                    LOGGER.LogInfo("Wifi: {0}", Connectivity.IsConnectedToWifi());
                    LOGGER.LogInfo("Mobile: {0}", Connectivity.IsConnectedToMobile());
                    LOGGER.LogInfo("SubType: {0}", Connectivity.GetSubType());
                    LOGGER.LogInfo("IsFast: {0}", Connectivity.HasFastConnection());
                })
            });
            this.RegisterCheats("Debug", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new ToggleEventLogCheat()
            });
            // The three empty-scene entries differ in route. The first loads directly through
            // SceneManager and bypasses LoadSceneSignal. The "cmd" one goes through the signal
            // with single-mode, synchronous, immediate activation and no curtain. The "curtain"
            // one sets only ShowCurtain and leaves every other LoadSceneVO field at its default.
            this.RegisterCheats("Debug", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Unload unused assets", () => Resources.UnloadUnusedAssets()),
                new DelegatedCheat("Run GC", GC.Collect),
                new DelegatedCheat("Empty scene", () => SceneManager.LoadScene("EmptyScene")),
                new DelegatedCheat("Empty scene (cmd)", ()=> {
                    var ctx = new LoadSceneVO(Scenes.EmptyScene);
                    ctx.Mode = LoadSceneMode.Single;
                    ctx.AsyncLoading = false;
                    ctx.ActivateImmediately = true;
                    ctx.ShowCurtain = false;
                    Registries.impl.GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(ctx);}),
                new DelegatedCheat("Empty scene (curtain)", ()=> {
                    var ctx = new LoadSceneVO(Scenes.EmptyScene);
                    ctx.ShowCurtain = true;
                    Registries.impl.GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(ctx);}),
            });
            
            
            this.RegisterCheats("Debug", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Request Notifications", () =>
                {
                    LOGGER.LogInfo("Initializing Notifications!");
                    // The handler is attached before Initialize is called, so it also runs if
                    // initialization completes during that call. Each press of the cheat attaches
                    // another handler.
                    Manager.Instance.OnInitialized += () =>
                    {
                        LOGGER.LogInfo("Initializied Notifications");
				
                        LOGGER.LogInfo(" NotificationsAllowed: " + Manager.Instance.NotificationsAllowed());
                        LOGGER.LogInfo(" NotificationsEnabled: " + Manager.Instance.NotificationsEnabled());
                        LOGGER.LogInfo(" PushNotificationsEnabled: " + Manager.Instance.PushNotificationsEnabled());
                    };
                    // Initialize is called on the shared Manager instance after the handler above
                    // is in place.
                    Manager.Instance.Initialize();
				
                    // These lines log the state right after Initialize returns. They can differ
                    // from the values the OnInitialized handler logs once initialization has
                    // finished.
                    LOGGER.LogInfo(" NotificationsAllowed: " + Manager.Instance.NotificationsAllowed());
                    LOGGER.LogInfo(" NotificationsEnabled: " + Manager.Instance.NotificationsEnabled());
                    LOGGER.LogInfo(" PushNotificationsEnabled: " + Manager.Instance.PushNotificationsEnabled());
                })
                
            });
            
            this.RegisterCheats("Debug", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("IOS Push Notifications", () =>
                {
                })
                
            });
            
            this.RegisterCheats("Debug", EAccountLevels.DEVELOPER, new ICheat[]
            {
                new DelegatedCheat("Connection State", () =>
                {
                    LOGGER.LogInfo("Connected: {0}", Connectivity.IsConnected());
                    LOGGER.LogInfo("Wifi: {0}", Connectivity.IsConnectedToWifi());
                    LOGGER.LogInfo("Mobile: {0}", Connectivity.IsConnectedToMobile());
                    LOGGER.LogInfo("SubType: {0}", Connectivity.GetSubType());
                    LOGGER.LogInfo("IsFast: {0}", Connectivity.HasFastConnection());
                })
            });
        }

        /// <summary>
        /// A group is registered only if its level passes the gate. The path is then split on '/',
        /// and each segment is looked up or created in turn: "Heroes/Skins" resolves to Root, then
        /// Heroes, then Skins. A doubled or trailing slash yields a subcategory with an empty name.
        /// Cheats are appended without any duplicate check.
        /// </summary>
        private void RegisterCheats(String path, EAccountLevels requiredLevel, params ICheat[] cheats)
        {
            // The gate uses the enum's declared ordering: a group is skipped when its required
            // level ranks above the account's level.
            if (requiredLevel > this.AccountLevel)
            {
                return;
            }
            
            Category target = this.Root;

            if (!String.IsNullOrEmpty(path))
            {
                String[] parts = path.Split('/');

                foreach (String part in parts)
                {
                    target = target.GetCategory(part);
                }
            }

            foreach (ICheat cheat in cheats)
            {
                target.Cheats.Add(cheat);
            }
        }

        /// <summary>
        /// Puts an "All" entry first, then one entry per playable character in the order
        /// GetCharacters yields them. Each label is the localized character name, and the character
        /// id is passed as an int argument to "unlockHero". Labels use whatever language is active
        /// when the GameCheater is built.
        /// </summary>
        private ICheat[] BuildHeroUnlockCheats()
        {
            // NOTE: We only list characters which are allowed to play also, not the (global) NPCs
            IEnumerable<CharacterDefinition> characterDatabase =
                Registries.impl.GlobalContext.GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacters();

            List<ICheat> cheats = new List<ICheat>();
            cheats.Add(new SimpleBackendCheat("All", "unlockHeroes"));

            foreach (CharacterDefinition character in characterDatabase)
            {
                // This playable-character condition is the inverse of the skip test in
                // BuildSkinsCheats; the two have to stay in step for both lists to cover the same
                // characters.
                if (!(bool) character.IsNpc && !character.IsDevCharacter)
                {
                    string text = Registries.impl.GlobalContext.GetService<LocalizationService>().GetText(character.Details.CharacterName);
                    
                    cheats.Add(new SimpleBackendCheat(text, "unlockHero", (int) character.Id));
                }
            }

            return cheats.ToArray();
        }

        /// <summary>
        /// Produces an "All" entry followed by one entry per skin of each playable character. Each
        /// label is "Character - Skin", and the command gets the character id and skin id. A
        /// character with three skins adds three entries, and one with no skins adds none.
        /// </summary>
        private ICheat[] BuildSkinsCheats()
        {
            IEnumerable<CharacterDefinition> characterDatabase =
                Registries.impl.GlobalContext.GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacters();

            List<ICheat> cheats = new List<ICheat>();
            cheats.Add(new SimpleBackendCheat("All", "unlockAllSkins"));

            foreach (CharacterDefinition character in characterDatabase)
            {
                // NPCs and dev characters are skipped, matching the hero unlock list.
                if ((bool) character.IsNpc || character.IsDevCharacter)
                {
                    continue;
                }

                foreach (SkinDefinition skin in character.Skins)
                {
                    string skinName = Registries.impl.GlobalContext.GetService<LocalizationService>().GetText(skin.SkinName);
                    string text = Registries.impl.GlobalContext.GetService<LocalizationService>().GetText(character.Details.CharacterName) + " - " + skinName;
                    cheats.Add(new SimpleBackendCheat(text, "unlockSkin", (int) character.Id, (int) skin.Id));
                }
            }

            return cheats.ToArray();
        }

        private void OnRequestsReceived(ArrayList result, ZDKError error)
        {
            LOGGER.LogDebug("Requests:");

            if (error != null)
            {
                LOGGER.LogInfo("Error: {0} - {1}", error.Code, error.Description);
            }

            if (result != null)
            {
                foreach (object o in result)
                {
                    LOGGER.LogDebug(o.ToString());
                }
            }
        }
        
        private void OnZendeskUpdatesReceived(Hashtable result, ZDKError error)
        {
            LOGGER.LogDebug("Updates:");

            if (error != null)
            {
                LOGGER.LogDebug("Error: {0} - {1}", error.Code, error.Description);
            }

            if (result != null)
            {
                LOGGER.LogDebug("Entries: ");
                foreach (DictionaryEntry entry in result)
                {
                    LOGGER.LogDebug("{0} - {1}", entry.Key ?? "NULL", entry.Value ?? "NULL");
                }
            }
        }
        
        /// <summary>
        /// One node of the cheat tree. The list properties have private setters, so the list
        /// objects are fixed at construction, but their contents are filled from outside by
        /// RegisterCheats and GetCategory.
        /// </summary>
        public class Category
        {
            public List<ICheat> Cheats { get; private set; }
            public List<Category> SubCategories { get; private set; }

            /// <summary>
            /// Set once at creation; Root has null here, and every node made by GetCategory points
            /// at the node that created it.
            /// </summary>
            public readonly Category Parent;
            public readonly String Name;

            public Category(String name, Category parent)
            {
                this.Parent = parent;
                this.Name = name;
                this.Cheats = new List<ICheat>();
                this.SubCategories = new List<Category>();
            }

            /// <summary>
            /// Depth-first, pre-order traversal. There is no de-duplication, so a cheat object
            /// stored in two categories would be added twice.
            /// </summary>
            public void FindCheats(CheatFilter filter, List<ICheat> container)
            {
                foreach (ICheat cheat in this.Cheats)
                {
                    if (filter.Accepts(cheat))
                    {
                        container.Add(cheat);
                    }
                }

                foreach (Category subCategory in this.SubCategories)
                {
                    subCategory.FindCheats(filter, container);
                }
            }

            /// <summary>
            /// Get-or-create by exact, case-sensitive name comparison. A new child is appended, so
            /// sibling order follows the order in which names are first requested.
            /// </summary>
            public Category GetCategory(String name)
            {
                Category target = this.SubCategories.Find((inList) => inList.Name == name);

                if (target == null)
                {
                    target = new Category(name, this);
                    this.SubCategories.Add(target);
                }

                return target;
            }
        }
        
        /// <summary>
        /// Matches a cheat when every space-separated word of the query occurs somewhere in its
        /// name, ignoring case.
        /// </summary>
        public class CheatFilter
        {
            private String[] parts;
            
            public CheatFilter(String filter)
            {
                // The input is split on single spaces, so "rank  up" produces an empty word.
                // Because every string contains the empty string, that empty word always matches,
                // and the query behaves like "rank up".
                this.parts = filter.ToLower().Split(' ');
            }

            /// <summary>
            /// The words may appear in any order and may be partial, so "up rank" matches "Rank Up"
            /// and "lev" matches "Level Up". The first word missing from the name rejects the
            /// cheat.
            /// </summary>
            public bool Accepts(ICheat cheat)
            {
                String name = cheat.Name.ToLower();

                foreach (String part in this.parts)
                {
                    if (!name.Contains(part))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

    }
}
