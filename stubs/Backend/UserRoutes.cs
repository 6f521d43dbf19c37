// Stand-in for the game's backend server: the paths of the account itself (user/, hero/, spelltree/, admin/cheat).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SuperSpellSaga.Backend
{
    /// <summary>
    /// What a request sets is stored in the account, and the answer carries the account. Prices are
    /// the game's data: a spell upgrade takes its level's cost, skin fragments their skin's price,
    /// an unlock with tokens its category's cost at the hero's unlock counter. A cheat changes
    /// the account as its name says (AccountGrants).
    /// </summary>
    public partial class BackendServer
    {
        private void AddUserRoutes()
        {
            routes["user/login"] = Login;
            routes["user/get"] = call => UserReply(call.User);
            routes["user/getbyaccount"] = GetUserByAccount;
            routes["user/setname"] = SetName;
            routes["user/updateaccount"] = UpdateAccount;
            routes["user/updatedeviceinfo"] = call => Reply.Empty;
            routes["user/setemote"] = SetEmote;
            routes["user/sethero"] = SetHero;
            routes["user/updateTutorialProgress"] = SetTutorialProgress;
            routes["user/updateads"] = call => UserReply(call.User);
            routes["user/updateflareattributes"] = SetAttributes;
            routes["hero/setskin"] = SetSkin;
            routes["hero/buyskinfragment"] = BuySkinFragment;
            routes["spelltree/setselectedspells"] = SetSelectedSpells;
            routes["spelltree/upgradespell"] = UpgradeSpell;
            routes["spelltree/unlockspellwithtokens"] = UnlockSpell;
            routes["spelltree/convertspellpoints"] = ConvertSpellPoints;
            routes["admin/cheat"] = Cheat;
        }

        /// <summary>
        /// The account as the game reads it: a copy, with its friends as they are now.
        /// </summary>
        private JObject UserView(JObject user)
        {
            JObject view = Accounts.View(user);
            view["friendList"] = FriendList(user);
            return view;
        }

        private Reply UserReply(JObject user)
        {
            return Reply.Of(UserView(user));
        }

        /// <summary>
        /// The reward result shape with nothing granted beyond what the request itself changed.
        /// </summary>
        private Reply RewardReply(JObject user, int definitionId = 0)
        {
            return Reply.Of(new JObject { ["definitionId"] = definitionId, ["user"] = UserView(user) });
        }

        /// <summary>
        /// A reward result of the account store's (what was granted) with the account; null, the
        /// reward not there to collect, is answered NotExisting.
        /// </summary>
        private Reply RewardReply(JObject user, JObject granted)
        {
            if (granted == null)
            {
                return Reply.NotExisting();
            }
            granted["user"] = UserView(user);
            return Reply.Of(granted);
        }

        /// <summary>
        /// A purchase's answer: the reward result, NotExisting, or for an account that cannot pay
        /// the game's out-of-sync error (409): the game checks the price before it asks, so a
        /// refusal means its account differs from the server's.
        /// </summary>
        private Reply PurchaseReply(JObject user, AccountStore.Purchase purchase, JObject granted)
        {
            switch (purchase)
            {
                case AccountStore.Purchase.Done:
                    return RewardReply(user, granted);
                case AccountStore.Purchase.CannotPay:
                    return Reply.Error(409, null);
                default:
                    return Reply.NotExisting();
            }
        }

        private static JObject FindHero(JObject user, string heroId)
        {
            foreach (JObject hero in user["heroList"])
            {
                if ((string)hero["id"] == heroId)
                {
                    return hero;
                }
            }
            return null;
        }

        private static JObject FindSpell(JObject hero, Func<JObject, bool> match)
        {
            foreach (JObject spell in hero["spellTree"]["spellSlotList"])
            {
                if (match(spell))
                {
                    return spell;
                }
            }
            return null;
        }

        /// <summary>
        /// Body: {valueOne: user id (none for a new player), valueTwo: language, valueThree: store}.
        /// The answer carries the last match state once (match/left sets it).
        /// </summary>
        private Reply Login(Call call)
        {
            JObject user = Accounts.Login(call.Value("valueOne"));
            JObject clan = ClanOf(user);
            JObject answer = new JObject
            {
                ["user"] = UserView(user),
                ["clan"] = clan != null ? ClanView(clan, true) : new JObject { ["tag"] = "" },
                ["eventList"] = new JArray()
            };
            // A left match is told once, at the next start.
            user["lastMatchState"] = 0;
            return Reply.Of(answer);
        }

        /// <summary>
        /// Body: {valueOne: Google id, valueTwo: Game Center id, valueThree: Facebook id}; answers
        /// the cloud data of the first account made that is linked to one of them (a Facebook id as
        /// the account or its public profile holds it).
        /// </summary>
        private Reply GetUserByAccount(Call call)
        {
            string googleId = call.Value("valueOne");
            string gameCenterId = call.Value("valueTwo");
            string facebookId = call.Value("valueThree");
            foreach (JObject user in Accounts.All())
            {
                if (Linked(user, "googleId", googleId) || Linked(user, "appleId", gameCenterId) || Linked(user, "facebookId", facebookId)
                    || Linked((JObject)user["friendObject"], "facebookId", facebookId))
                {
                    return Reply.Of(new JObject
                    {
                        ["id"] = user["id"],
                        ["name"] = user["scoreObject"]["name"],
                        ["createdAt"] = user["publicProfile"]["createdAtTimestamp"],
                        ["areaDefinitionId"] = user["areaDefinitionId"],
                        ["hardCurrency"] = user["hardCurrency"]
                    });
                }
            }
            return Reply.NotExisting();
        }

        private static bool Linked(JObject user, string field, string id)
        {
            return !string.IsNullOrEmpty(id) && (string)user[field] == id;
        }

        /// <summary>
        /// Body: {valueOne: name, valueTwo: skip validation}; answers {valueOne: user, valueTwo: name}.
        /// A name checked for validity (a rename) must not be empty and takes a renaming token;
        /// with none left it is answered NoTokensLeft. A default name takes none.
        /// </summary>
        private Reply SetName(Call call)
        {
            string name = call.Value("valueOne");
            if (!call.Get<bool>("valueTwo"))
            {
                if (string.IsNullOrWhiteSpace(name))
                {
                    return Reply.Error(400, "InvalidCharacters");
                }
                if (!AccountStore.Charge(call.User, "renamingTokens", 1))
                {
                    return Reply.Error(400, "NoTokensLeft");
                }
            }

            call.User["scoreObject"]["name"] = name;
            return Reply.Of(new JObject { ["valueOne"] = UserView(call.User), ["valueTwo"] = name });
        }

        /// <summary>
        /// Body: {valueOne: Apple id, valueTwo: Google id, valueThree: Facebook id}.
        /// </summary>
        private Reply UpdateAccount(Call call)
        {
            call.User["appleId"] = call.Value("valueOne");
            call.User["googleId"] = call.Value("valueTwo");
            call.User["facebookId"] = call.Value("valueThree");
            return Reply.Empty;
        }

        /// <summary>
        /// Body: {valueOne: emote id, valueTwo: slot}; the selected emotes list holds an emote id per slot.
        /// </summary>
        private Reply SetEmote(Call call)
        {
            int emoteId = call.Get<int>("valueOne");
            int slot = call.Get<int>("valueTwo");
            JArray selected = (JArray)call.User["selectedEmotes"];
            while (selected.Count <= slot)
            {
                selected.Add(-1);
            }
            selected[slot] = emoteId;
            return UserReply(call.User);
        }

        /// <summary>
        /// Body: {value: hero id}; that hero becomes the active one.
        /// </summary>
        private Reply SetHero(Call call)
        {
            JObject selected = FindHero(call.User, call.Value("value"));
            if (selected == null)
            {
                return Reply.NotExisting();
            }

            foreach (JObject hero in call.User["heroList"])
            {
                hero["active"] = hero == selected;
            }
            call.User["scoreObject"]["heroId"] = selected["heroDefinitionId"];
            call.User["scoreObject"]["skinId"] = selected["skinDefinitionId"];
            return UserReply(call.User);
        }

        /// <summary>
        /// Body: {valueOne: tutorial progress, valueTwo: finished asynchronous tutorial id, -1 for none}.
        /// </summary>
        private Reply SetTutorialProgress(Call call)
        {
            call.User["tutorialProgress"] = call.Get<int>("valueOne");
            int asynchronousTutorial = call.Get<int>("valueTwo");
            JArray finished = (JArray)call.User["asynchronousTutorialProgress"];
            if (asynchronousTutorial >= 0 && !finished.Contains(asynchronousTutorial))
            {
                finished.Add(asynchronousTutorial);
            }
            return UserReply(call.User);
        }

        /// <summary>
        /// Body: {value: the attributes as one string}.
        /// </summary>
        private Reply SetAttributes(Call call)
        {
            call.User["flareAttributes"] = call.Value("value");
            return Reply.Empty;
        }

        /// <summary>
        /// Body: {valueOne: hero id, valueTwo: skin id}.
        /// </summary>
        private Reply SetSkin(Call call)
        {
            JObject hero = FindHero(call.User, call.Value("valueOne"));
            if (hero == null)
            {
                return Reply.NotExisting();
            }

            hero["skinDefinitionId"] = call.Get<int>("valueTwo");
            if ((bool)hero["active"])
            {
                call.User["scoreObject"]["skinId"] = hero["skinDefinitionId"];
            }
            return UserReply(call.User);
        }

        /// <summary>
        /// Body: {heroId, skinId, amount}; amount × the skin's price per fragment in credits.
        /// </summary>
        private Reply BuySkinFragment(Call call)
        {
            JObject granted;
            AccountStore.Purchase purchase = Accounts.BuySkinFragments(call.User, FindHero(call.User, call.Value("heroId")), call.Get<int>("skinId"), call.Get<int>("amount"), out granted);
            return PurchaseReply(call.User, purchase, granted);
        }

        /// <summary>
        /// Body: {valueOne: hero id, valueTwo: spell definition ids in deck slot order}; each spell
        /// of the hero takes the slot of its definition id, or none.
        /// </summary>
        private Reply SetSelectedSpells(Call call)
        {
            JObject hero = FindHero(call.User, call.Value("valueOne"));
            if (hero == null)
            {
                return Reply.NotExisting();
            }

            List<int> deck = call.Get<List<int>>("valueTwo") ?? new List<int>();
            foreach (JObject spell in hero["spellTree"]["spellSlotList"])
            {
                spell["slotIndex"] = deck.IndexOf((int)spell["spellDefinitionId"]);
            }
            return UserReply(call.User);
        }

        /// <summary>
        /// Body: {valueOne: hero id, valueTwo: spell id}; the spell goes up one level for the cost
        /// of its level (spell points and soft currency, refused when the account lacks them or
        /// the spell has no next level), and the hero gains the cost's XP, levelling up once as the
        /// game's Hero.AddXp does.
        /// </summary>
        private Reply UpgradeSpell(Call call)
        {
            JObject hero = FindHero(call.User, call.Value("valueOne"));
            string spellId = call.Value("valueTwo");
            JObject spell = hero != null ? FindSpell(hero, s => (string)s["id"] == spellId) : null;
            if (spell == null)
            {
                return Reply.NotExisting();
            }
            List<NewPlayerSetup.UpgradeCost> costs;
            int level = (int)spell["level"];
            if (!setup.SpellUpgradeCosts.TryGetValue((int)spell["spellDefinitionId"], out costs) || level < 1 || level > costs.Count)
            {
                return Reply.Refused();
            }
            NewPlayerSetup.UpgradeCost cost = costs[level - 1];
            if ((int)spell["spellPoints"] < cost.SpellPoints || (int)call.User["softCurrency"] < cost.SoftCurrency)
            {
                return Reply.Refused();
            }

            spell["level"] = level + 1;
            spell["spellPoints"] = (int)spell["spellPoints"] - cost.SpellPoints;
            spell["spentSpellPoints"] = (int)spell["spentSpellPoints"] + cost.SpellPoints;
            call.User["softCurrency"] = (int)call.User["softCurrency"] - cost.SoftCurrency;
            hero["xp"] = (int)hero["xp"] + cost.XpForHero;
            List<int> levelXp;
            int heroLevel = (int)hero["level"];
            if (setup.HeroLevelXp.TryGetValue((int)hero["heroDefinitionId"], out levelXp) && heroLevel >= 1 && heroLevel <= levelXp.Count
                && (int)hero["xp"] >= levelXp[heroLevel - 1])
            {
                hero["xp"] = (int)hero["xp"] - levelXp[heroLevel - 1];
                hero["level"] = heroLevel + 1;
            }
            return UserReply(call.User);
        }

        /// <summary>
        /// Body: {valueOne: hero id, valueTwo: spell slot definition id}; the hero holds that spell
        /// from now on, at level 1, for the unlock tokens the game's UnlockTokenService asks: its
        /// category's cost at the hero's unlock counter (the last one past the list), which rises.
        /// </summary>
        private Reply UnlockSpell(Call call)
        {
            JObject hero = FindHero(call.User, call.Value("valueOne"));
            if (hero == null)
            {
                return Reply.NotExisting();
            }

            int slotId = call.Get<int>("valueTwo");
            JObject spell = FindSpell(hero, s => (int)s["spellSlotDefinitionId"] == slotId);
            List<int> costs;
            int counter = (int?)hero["spellUnlockCounter"] ?? 0;
            int price = spell != null && setup.SpellUnlockCosts.TryGetValue((int)spell["spellDefinitionId"], out costs) && costs.Count > 0
                ? costs[Math.Min(Math.Max(counter, 0), costs.Count - 1)] : 0;
            if (!AccountStore.Charge(call.User, "unlockTokens", price))
            {
                return PurchaseReply(call.User, AccountStore.Purchase.CannotPay, null);
            }
            hero["spellUnlockCounter"] = counter + 1;
            if (spell == null)
            {
                ((JArray)hero["spellTree"]["spellSlotList"]).Add(new JObject
                {
                    ["id"] = AccountStore.NewId(),
                    ["spellSlotDefinitionId"] = slotId,
                    ["spellDefinitionId"] = -1,
                    ["spentSpellPoints"] = 0,
                    ["spellPoints"] = 0,
                    ["level"] = 1,
                    ["slotIndex"] = -1
                });
            }
            else if ((int)spell["level"] < 1)
            {
                spell["level"] = 1;
            }
            return RewardReply(call.User);
        }

        /// <summary>
        /// Body: {value: [{heroId, spellSlotDefinitionId, spellPoints}]}; the points leave those
        /// spells. What they convert into is the real server's rate, not given here.
        /// </summary>
        private Reply ConvertSpellPoints(Call call)
        {
            JArray entries = call.Get<JArray>("value") ?? new JArray();
            List<JObject> spells = new List<JObject>();
            foreach (JObject entry in entries)
            {
                JObject hero = FindHero(call.User, (string)entry["heroId"]);
                int slotId = (int)entry["spellSlotDefinitionId"];
                JObject spell = hero != null ? FindSpell(hero, s => (int)s["spellSlotDefinitionId"] == slotId) : null;
                if (spell == null)
                {
                    return Reply.NotExisting();
                }
                spells.Add(spell);
            }

            for (int i = 0; i < spells.Count; i++)
            {
                spells[i]["spellPoints"] = Math.Max(0, (int)spells[i]["spellPoints"] - (int)entries[i]["spellPoints"]);
            }
            return RewardReply(call.User);
        }

        /// <summary>
        /// Body: {cheat, parameters}: the account changes as the cheat's name says, by the amount or
        /// ids it sends; where it sends none, by one step (a level, a stage, an area) or the data's
        /// amount (a currency: the dearest single price in it; spell points: each unlocked spell of
        /// the hero its next upgrade's points). Answered in the shape the cheat's caller reads (a
        /// reward result for "getReward", a match reward for "winMatch"/"loseMatch", else the
        /// user). A cheat that names nothing the account holds (log level, papertrail, ...)
        /// answers it as it is.
        /// </summary>
        private Reply Cheat(Call call)
        {
            string cheat = call.Value("cheat");
            string[] parameters = call.Get<string[]>("parameters") ?? new string[0];
            JObject user = call.User;
            Func<int, int?> number = index =>
            {
                int value;
                return index < parameters.Length && int.TryParse(parameters[index], out value) ? value : null;
            };
            JObject hero = parameters.Length > 0 ? FindHero(user, parameters[0]) : null;
            switch (cheat)
            {
                case "getReward":
                    return RewardReply(user, Accounts.Grant(user, number(0) ?? -1));
                case "winMatch":
                    Accounts.CountMatch(user, true, false);
                    return MatchRewardReply(user, Accounts.GrantWin(user, false));
                case "loseMatch":
                    Accounts.CountMatch(user, false, true);
                    return MatchRewardReply(user);
                case "getSoftCurrency":
                case "getHardCurrency":
                case "getCredits":
                case "getUnlockTokens":
                    string currency = cheat == "getSoftCurrency" ? "softCurrency" : cheat == "getHardCurrency" ? "hardCurrency" : cheat == "getCredits" ? "credits" : "unlockTokens";
                    int amount;
                    setup.CheatAmounts.TryGetValue(currency, out amount);
                    user[currency] = (int)user[currency] + (number(0) ?? amount);
                    break;
                case "addRenamingTokens":
                    user["renamingTokens"] = ((int?)user["renamingTokens"] ?? 0) + (number(0) ?? 1);
                    break;
                case "setPremiumScore":
                    user["premiumScore"] = number(0) ?? 0;
                    break;
                case "unlockHeroes":
                    foreach (int heroId in setup.Heroes.Keys)
                    {
                        Accounts.UnlockHero(user, heroId);
                    }
                    break;
                case "unlockHero":
                    if (!Accounts.UnlockHero(user, number(0) ?? -1))
                    {
                        return Reply.NotExisting();
                    }
                    break;
                case "unlockEmotes":
                    user["emotes"] = new JArray(setup.AllEmotes);
                    break;
                case "unlockSpells":
                    foreach (JObject held in user["heroList"])
                    {
                        Accounts.UnlockSpells(held);
                    }
                    break;
                case "unlockAllSkins":
                    foreach (JObject held in user["heroList"])
                    {
                        foreach (int skinId in Accounts.Skins(held))
                        {
                            Accounts.UnlockSkin(held, skinId);
                        }
                    }
                    break;
                case "unlockSkin":
                    JObject owner = AccountStore.FindHeroByDefinition(user, number(0) ?? -1);
                    if (owner == null || !Accounts.UnlockSkin(owner, number(1) ?? -1))
                    {
                        return Reply.NotExisting();
                    }
                    break;
                case "unlockSpellsForHero":
                case "getSpellPoints":
                case "getRunes":
                case "levelUpHero":
                case "maxHeroLevel":
                case "changeHeroRank":
                    if (hero == null)
                    {
                        return Reply.NotExisting();
                    }
                    HeroCheat(cheat, hero, number(1));
                    break;
                case "nextArea":
                    Accounts.NextArea(user);
                    break;
                case "unlockNextStage":
                    Accounts.NextStage(user);
                    break;
                case "unlockBossStage":
                    Accounts.UnlockBossStage(user);
                    break;
                case "unlockEndgame":
                    Accounts.UnlockEndgame(user);
                    break;
                case "getQuest":
                    Accounts.PlaceMapReward(user, Accounts.ChooseAreaReward(user, "QUEST"), false);
                    break;
                case "getInstantReward":
                    Accounts.PlaceMapReward(user, Accounts.ChooseAreaReward(user, "NONE"), true);
                    break;
                case "finishQuests":
                    AccountStore.FinishQuests(user);
                    break;
                case "finishWinCountReward":
                    Accounts.SetWinCount(user, setup.WinCountCooldown, Math.Max(setup.WinCountRequiredWins, (int)user["winCountRewardVictoryCount"]));
                    break;
                case "resetWinCountReward":
                    Accounts.SetWinCount(user, 0, 0);
                    break;
                case "resetFreeKeysPackage":
                    AccountStore.ResetHeroKeys(user);
                    break;
                case "resetFreeSpellbookPackage":
                    Accounts.SetIdleRewardStacks(user, setup.IdleRewardMaxStacks);
                    break;
                case "resetAdTimer":
                    user["nextAdChestTimeLeft"] = 0;
                    AccountStore.ResetAdOffers(user);
                    break;
                case "unlockFriendBonus":
                    // The score the area's friend bonus reward asks, not collected, its cooldown over.
                    NewPlayerSetup.Reward friendBonus;
                    int minScore = setup.Rewards.TryGetValue(Accounts.AreaReward(user, "FRIENDBONUS_REWARD"), out friendBonus) ? friendBonus.FriendBonusMinScore : 0;
                    user["friendObject"]["friendBonusScore"] = Math.Max((int?)user["friendObject"]["friendBonusScore"] ?? 0, minScore);
                    user["friendObject"]["friendBonusCollected"] = false;
                    user.Remove(AccountStore.FRIEND_BONUS_SINCE);
                    break;
                case "addFriendBonusScore":
                    user["friendObject"]["friendBonusScore"] = ((int?)user["friendObject"]["friendBonusScore"] ?? 0) + (number(0) ?? 1);
                    break;
                case "resetSpellSharing":
                    user["spellSharingData"]["sharingResetCooldown"] = 0;
                    user["spellSharingData"]["receivedIncome"] = 0;
                    break;
                case "resetSpellRequest":
                    user["spellSharingData"]["requestCooldown"] = 0;
                    break;
                case "increasePlayerStat":
                    if (parameters.Length > 0)
                    {
                        Accounts.SetStat(user, parameters[0], number(1) ?? 0, number(2) ?? 0);
                    }
                    break;
                case "clearSeasonRewards":
                    // "True": every season reward; else those of a season no longer here to ask for
                    // (their collection finds no season).
                    foreach (JObject slot in user["mapSlotList"])
                    {
                        string seasonId = (string)slot["mapReward"]["seasonId"];
                        if (!string.IsNullOrEmpty(seasonId) && (parameters.Length > 0 && parameters[0] == bool.TrueString || FindEvent(Events["events"], "id", seasonId) == null))
                        {
                            slot["mapReward"] = AccountStore.EmptyMapReward();
                        }
                    }
                    break;
            }
            return UserReply(user);
        }

        /// <summary>
        /// A cheat on one hero: its spells unlocked; each unlocked spell given its next upgrade's
        /// points; the runes the data asks to unlock a hero; a level up (XP 0) or the last level;
        /// its rank moved by the amount sent, not below 0 (its Elo to that rank's lowest, where the data has the rank).
        /// </summary>
        private void HeroCheat(string cheat, JObject hero, int? amount)
        {
            List<int> levelXp;
            setup.HeroLevelXp.TryGetValue((int)hero["heroDefinitionId"], out levelXp);
            int lastLevel = (levelXp != null ? levelXp.Count : 0) + 1;
            switch (cheat)
            {
                case "unlockSpellsForHero":
                    Accounts.UnlockSpells(hero);
                    break;
                case "getSpellPoints":
                    foreach (JObject spell in hero["spellTree"]["spellSlotList"])
                    {
                        List<NewPlayerSetup.UpgradeCost> costs;
                        int level = (int)spell["level"];
                        if (level >= 1 && setup.SpellUpgradeCosts.TryGetValue((int)spell["spellDefinitionId"], out costs) && level <= costs.Count)
                        {
                            spell["spellPoints"] = (int)spell["spellPoints"] + (amount ?? costs[level - 1].SpellPoints);
                        }
                    }
                    break;
                case "getRunes":
                    hero["runes"] = ((int?)hero["runes"] ?? 0) + (amount ?? setup.CheatRunes);
                    break;
                case "levelUpHero":
                    hero["level"] = Math.Min(lastLevel, (int)hero["level"] + 1);
                    hero["xp"] = 0;
                    break;
                case "maxHeroLevel":
                    hero["level"] = lastLevel;
                    hero["xp"] = 0;
                    break;
                case "changeHeroRank":
                    hero["highestReachedRank"] = Math.Max(0, ((int?)hero["highestReachedRank"] ?? 0) + (amount ?? 1));
                    // The rank comes from the Elo: the hero's Elo goes to the lowest of the rank moved to.
                    int elo = (int?)hero["elo"] ?? 0;
                    int rank = setup.RankMinElo.Where(entry => entry.Value <= elo).Select(entry => entry.Key).DefaultIfEmpty(0).Max() + (amount ?? 1);
                    int minElo;
                    if (setup.RankMinElo.TryGetValue(rank, out minElo))
                    {
                        hero["elo"] = minElo;
                    }
                    break;
            }
        }
    }
}
