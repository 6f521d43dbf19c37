/*
 * Turns a backend event record into a SpecialOfferEvent that carries a ready-made shop package.
 * Parse runs the flare parsing first, then reads the placement and offer code and builds one
 * ShopPackageState from the limits in customParams. The "rewardType" entry then picks the path:
 * reuse a package definition from the game database, or assemble a package from the params through
 * a type-specific helper. That helper fills the description builder, and ParseDescription then
 * applies any explicit text params. Every value comes from customParams, a list of string pairs
 * looked up by key, where List.Find returns the first match for a duplicated key; unsupported
 * reward types make Parse return null.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Events.Flare;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Service;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Events.ReplaceOffer {
    public class SpecialOfferEvent : FlareEvent {
        
        
        /// <summary>
        /// Set on every event Parse returns; an unsupported reward type yields null rather than an
        /// event without a package.
        /// </summary>
        public IShopPackage ShopPackage { get; private set; }
        
        public EShopPlacement ShopPlacement { get; private set; }
        
        /// <summary>
        /// Stays null when customParams has no offer_code entry.
        /// </summary>
        public string OfferCode { get; private set; }
        
        /// <summary>
        /// The priority goes both onto the event, through the flare parser, and onto the package
        /// state.
        /// </summary>
        public static SpecialOfferEvent Parse (BackendGalbezoEvent toParse, int priority) {
            var evt = new SpecialOfferEvent();
            
            // Runs before ParsePackageState, which reads evt.Timer from the parsed event.
            Parse(toParse, priority, evt);
            
            // If placement is null or names no EShopPlacement member, TryParse returns false and
            // leaves the enum's zero value, which is stored without a check.
            Enum.TryParse(toParse.placement, out EShopPlacement shopPlacement);
            evt.ShopPlacement = shopPlacement;

            // Find returns null for a missing key, so the check keeps .valueTwo from dereferencing
            // null; the list is searched again to read the value.
            if (toParse.customParams.Find(pair => pair . valueOne == "offer_code") != null)
                evt.OfferCode = toParse.customParams.Find(pair => pair . valueOne == "offer_code") . valueTwo;

            // The same state object backs the package in both branches below.
            var spacState = ParsePackageState(evt, toParse);
            spacState.Priority = priority;
            
            // rewardType must be present, because a missing pair makes .valueTwo throw
            // NullReferenceException; an unparseable value leaves the enum's zero value to go
            // through the comparisons below.
            Enum.TryParse(toParse.customParams.Find(pair => pair.valueOne == "rewardType").valueTwo,
                out EPromotionRewardType rewardType);

            // Reuses a predefined package: its description and context come from the definition,
            // and only the type context and, for in-app purchases, the cost are rebuilt.
            if (rewardType == EPromotionRewardType.DefinedShopPackageReward) {
                // A missing definitionId throws NullReferenceException, and a non-integer one
                // throws FormatException.
                var definitionId = int.Parse(toParse.customParams.Find(pair => pair.valueOne == "definitionId").valueTwo);
                var shopPackageDefinition = global::GameUtilities.Communication.Registries.impl.GlobalContext
                    .GetModel<GameDatabaseModel>().Database.ShopDatabase.FindShopPackage(definitionId);

                IShopPackageTypeContext typeContext = null;
                // The definition's own cost is used unless the definition is an in-app purchase.
                var packageCost = shopPackageDefinition.Cost;
                if (shopPackageDefinition  is InAppPurchaseDefinition iap) {
                    typeContext = new IAPTypeContext(new IAPPackage(iap));
                    // For in-app purchases, the cost is rebuilt from the display cost that the
                    // shop service reports for the product ID, not from the definition.
                    packageCost = ShopPackageCost.CreateIAP(GlobalContext.GetService<IShopService>()
                        .GetIAPPackage(iap.ProductId)
                        .DisplayCost);
                } else {
                    // Other definitions get a promotion context tied to this event.
                    typeContext = new PromoTypeContext(evt);
                }
            
                evt.ShopPackage = new ShopPackage(typeContext, packageCost, 
                    shopPackageDefinition.Description, shopPackageDefinition.Context, spacState);
            } else {
                var typeContext = new PromoTypeContext(evt);
                var shopPackageCost = ParseCost(toParse.customParams);
                var descBuilder = new ShopPackageDescription.Builder();
                global::Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets.IShopPackageContext packageContext = null;
                if (rewardType == EPromotionRewardType.DefinedSpellbookReward) {
                    packageContext = ParseSpellbookPackage(toParse, descBuilder);
                } else if (rewardType == EPromotionRewardType.DefinedReward) {
                    // GetValue returns null for a missing "type", which makes Enum.Parse throw
                    // ArgumentNullException; a value naming no member throws ArgumentException.
                    var eRewardType = (ERewardType) Enum.Parse(typeof(ERewardType), GetValue(toParse.customParams, "type"));
                    switch (eRewardType) {
                        case ERewardType.SPELL_POINTS:
                            packageContext = ParseSpellPointPackage(toParse, descBuilder);
                            break;
                        case ERewardType.SKIN_FRAGMENT:
                            packageContext = ParseSkinFragmentPackage(toParse, descBuilder);
                            break;
                        // All four currency kinds share one parser, which looks up the currency
                        // definition by reward type.
                        case ERewardType.SOFT_CURRENCY:
                        case ERewardType.HARD_CURRENCY:
                        case ERewardType.CREDITS:
                        case ERewardType.UNLOCK_TOKENS:
                            packageContext = ParseCurrencyPackage(eRewardType, toParse, descBuilder);
                            break;
                        case ERewardType.HERO_KEYS:
                            packageContext = ParseKeyPackage(toParse, descBuilder);
                            break;
                        default:
                            // Any other reward type makes Parse return null and drops the partly
                            // built event.
                            return default;
                    }
                } else {
                    // Reward types other than the two handled here also yield null.
                    return default;
                }
                
                // Runs after the reward helper, so the name, desc, details and extra params are
                // applied after the helper's text for the same fields.
                ParseDescription (toParse, descBuilder);

                evt.ShopPackage = new ShopPackage(typeContext, shopPackageCost, descBuilder.Build(), packageContext,
                    spacState);   
            }

            return evt;
        }

        /// <summary>
        /// Sets one purchase when maxPurchases is missing or empty; the cooldown and max shown
        /// lifetime are set only when given. Each value must be an integer, or int.Parse throws
        /// FormatException. For example, maxPurchases "3" and cooldown "3600" give PurchaseCount 3
        /// and a cooldown timer with 3600 seconds left.
        /// </summary>
        private static ShopPackageState ParsePackageState (SpecialOfferEvent evt, BackendGalbezoEvent toParse) {
            var spacState = new ShopPackageState(null, null, null, evt.Timer, toParse.hasLifetime, null);
            if (TryGetValue(toParse.customParams, "maxPurchases", out var maxPurchases)) {
                spacState.PurchaseCount.Value = int.Parse(maxPurchases);
            } else {
                spacState.PurchaseCount.Value = 1;
            }
            
            if (TryGetValue(toParse.customParams, "cooldown", out var cooldown)) {
                spacState.CooldownTimer.SetSecondsLeft(int.Parse(cooldown));
            }

            if (TryGetValue(toParse.customParams, "maxShownLifetime", out var maxShownLifetime)) {
                spacState.MaxShownLifetime.Value = int.Parse(maxShownLifetime);
            }

            return spacState;
        }

        /// <summary>
        /// amount is required and hero is optional. descBuilder is never touched, so all of this
        /// package's text comes from ParseDescription params.
        /// </summary>
        private static IShopPackageContext ParseKeyPackage (BackendGalbezoEvent toParse, ShopPackageDescription.Builder descBuilder) {
            // CreateInstance makes an in-memory ScriptableObject, not an asset, to hold the reward
            // data.
            var keyPack = ScriptableObject.CreateInstance<KeyShopPackageContext>();
            keyPack.Amount = int.Parse(GetValue(toParse.customParams, "amount"));
            if (TryGetValue(toParse.customParams, "hero", out var hero)) {
                keyPack.Hero = global::GameUtilities.Communication.Registries.impl.GlobalContext
                    .GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacter(int.Parse(hero));
            }

            return keyPack;
        }

        /// <summary>
        /// The amount and bunchSize keys must both exist, because Find has no null check here.
        /// </summary>
        private static IShopPackageContext ParseCurrencyPackage (ERewardType rewardType,
            BackendGalbezoEvent toParse, ShopPackageDescription.Builder descBuilder) {
            var currencyPack = ScriptableObject.CreateInstance<CurrencyShopPackageContext>();
            currencyPack.Currency = global::GameUtilities.Communication.Registries.impl.GlobalContext
                .GetService<CurrencyService>().GetCurrencyDefinition(rewardType);
            currencyPack.Amount = int.Parse(toParse.customParams.Find(pair => pair . valueOne == "amount") . valueTwo);
            // A present but non-numeric bunchSize makes TryParse write 0 into BunchSize, while a
            // missing key throws NullReferenceException.
            int.TryParse(toParse.customParams.Find(pair => pair . valueOne == "bunchSize") . valueTwo, out currencyPack.BunchSize);
            // The name is the currency name, the description is the amount as a number and the
            // details are the currency description; for example, amount 500 shows the number 500.
            descBuilder.WithName (LocalizedTextDefinition.Text (currencyPack.Currency.CurrencyName)).WithDescription (LocalizedTextDefinition.Number (currencyPack.Amount)).WithDetails (LocalizedTextDefinition.Text (currencyPack.Currency.Description));
                
            return currencyPack;
        }

        /// <summary>
        /// amount, hero and skin are all required, and a missing one throws NullReferenceException.
        /// </summary>
        private static IShopPackageContext ParseSkinFragmentPackage (BackendGalbezoEvent toParse,
            ShopPackageDescription.Builder descBuilder) {
            var skinPack = ScriptableObject.CreateInstance<SkinFragmentShopPackageContext>();
            skinPack.Amount = int.Parse(toParse.customParams.Find(pair => pair . valueOne == "amount") . valueTwo);
            var hero = int.Parse(toParse.customParams.Find(pair => pair . valueOne == "hero") . valueTwo);
            var skin = int.Parse(toParse.customParams.Find(pair => pair . valueOne == "skin") . valueTwo);
            skinPack.Hero = global::GameUtilities.Communication.Registries.impl.GlobalContext
                .GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacter(hero);
            // The skin ID is looked up on the resolved hero, not in a global skin list.
            skinPack.Skin = skinPack.Hero.GetSkin(skin);
            // The name shows the fragment count and the description shows the skin's name.
            descBuilder.WithName(LocalizedTextDefinition.Number(skinPack.Amount)).WithDescription(LocalizedTextDefinition.Text(skinPack.Skin.SkinName));
            
            return skinPack;
        }

        /// <summary>
        /// type is required and every other key is optional; a key is applied only when present and
        /// non-empty. minPoints and maxPoints are parsed with a comma separator and int.Parse for
        /// each element.
        /// </summary>
        private static IShopPackageContext ParseSpellbookPackage(BackendGalbezoEvent toParse,
            ShopPackageDescription.Builder descBuilder) {
            var builder = new SpellbookShopPackageContext.Builder ();
            builder.WithType ((ESpellbookType)Enum.Parse(typeof(ESpellbookType),
                GetValue(toParse.customParams, "type")));

            if (TryGetValue(toParse.customParams, "hasUnlock", out var hasUnlock)) {
                builder.WithUnlocks (bool.Parse(hasUnlock));
            }

            if (TryGetValue(toParse.customParams, "hero", out var hero)) {
                builder.WithHero (global::GameUtilities.Communication.Registries.impl.GlobalContext
                    .GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacter(int.Parse(hero)));
            }
            
            if (TryGetValue(toParse.customParams, "mana", out var mana)) {
                builder.WithMana (global::GameUtilities.Communication.Registries.impl.GlobalContext
                    .GetModel<GameDatabaseModel>().Database.SpellDatabase.GetMana(int.Parse(mana)));
            }
            
            if (TryGetValue(toParse.customParams, "softCurrency", out var softCurrency)) {
                builder.WithSoftCurrency (int.Parse(softCurrency));
            }
            
            if (TryGetValue(toParse.customParams, "minPoints", out var minPoints)) {
                builder.WithMinPoints(Array<int>.Parse(minPoints, ',', int.Parse));
            }
            
            if (TryGetValue(toParse.customParams, "maxPoints", out var maxPoints)) {
                builder.WithMaxPoints(Array<int>.Parse(maxPoints, ',', int.Parse));
            }

            var pack = builder.Build();
            
            // Picks the text from what the pack has. With mana, the description is the mana name
            // and the name is the hero name or the generic spellbook label. With a hero and no
            // mana, the description is the hero name and the name is the label. With neither, only
            // the description is set, to the label.
            if (pack.Mana != null) {
                descBuilder.WithDescription(LocalizedTextDefinition.Text(pack.Mana.Name));
                if (pack.Hero != null) {
                    descBuilder.WithName(LocalizedTextDefinition.Text(pack.Hero.Details.CharacterName));
                } else {
                    descBuilder.WithName(LocalizedTextDefinition.Text("label_shop_spellbook"));
                }
            } else {
                if (pack.Hero != null) {
                   descBuilder.WithDescription(LocalizedTextDefinition.Text(pack.Hero.Details.CharacterName));
                    descBuilder.WithName(LocalizedTextDefinition.Text("label_shop_spellbook"));
                } else {
                    descBuilder.WithDescription(LocalizedTextDefinition.Text("label_shop_spellbook"));
                }
            }

            return pack;
        }

        /// <summary>
        /// amount, hero and spell are required; for a missing key GetValue returns null and
        /// int.Parse(null) throws ArgumentNullException.
        /// </summary>
        private static IShopPackageContext ParseSpellPointPackage(BackendGalbezoEvent toParse,
            ShopPackageDescription.Builder descBuilder) {
            var spAmount = int.Parse(GetValue(toParse.customParams, "amount"));
            var hero = int.Parse(GetValue(toParse.customParams, "hero"));
            var spell = int.Parse(GetValue(toParse.customParams, "spell"));
            var character = global::GameUtilities.Communication.Registries.impl.GlobalContext
                .GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacter(hero);

            var spell3 = global::GameUtilities.Communication.Registries.impl.GlobalContext
                .GetModel<GameDatabaseModel>().Database.SpellDatabase.GetSpell(spell);

            var packageCtx = ScriptableObject.CreateInstance<SpellpointShopPackageContext>();
            packageCtx.Spell = spell3;
            packageCtx.Character = character;
            packageCtx.SpellPoints = spAmount;
            
            // The amount fills the complex text's number parameter, so amount 50 passes 50.
            descBuilder.WithName(LocalizedTextDefinition.Text(spell3.Description.Name))
                .WithDescription(LocalizedTextDefinition.Complex("label_spellPointAmount_shopPackage")
                    .AddNumberParameter(spAmount).Build())
                .WithDetails(LocalizedTextDefinition.Text("label_spellPointDetails_shop"));
            
            return packageCtx;
        }
        
        /// <summary>
        /// paymentType is required: a missing one throws NullReferenceException, and an unknown
        /// name throws ArgumentException. price is optional: when it is missing, the ?. yields null
        /// and TryParse returns false, and a non-numeric value like "abc" also fails, so both give
        /// a price of 0.
        /// </summary>
        private static ShopPackageCost ParseCost (List<BackendStringPair> data) {
            var paymentType = (EShopPaymentType) Enum.Parse(typeof(EShopPaymentType),
                data.Find(pair => pair.valueOne == "paymentType").valueTwo);
            int.TryParse(data.Find(pair => pair.valueOne == "price")?.valueTwo, out var price);

            return ShopPackageCost.Create(paymentType, price);
        }

        /// <summary>
        /// Always sets the SpecialOffer placement and the Specials category, whatever the event's
        /// own ShopPlacement is. Each optional text param is used as a localization key.
        /// </summary>
        private static void ParseDescription (BackendGalbezoEvent toParse, ShopPackageDescription.Builder builder) {
            builder.WithDefaultShopPlacement(EShopPlacement.SpecialOffer);
            builder.WithCategory(EShopPackageCategory.Specials);

            if (TryGetValue(toParse.customParams, "name", out var name)) {
                builder.WithName(LocalizedTextDefinition.Text(name));
            }
            
            if (TryGetValue(toParse.customParams, "desc", out var desc)) {
                builder.WithDescription(LocalizedTextDefinition.Text(desc));
            }
            
            if (TryGetValue(toParse.customParams, "details", out var details)) {
                builder.WithDetails(LocalizedTextDefinition.Text(details));
            }
            
            if (TryGetValue(toParse.customParams, "extra", out var extra)) {
                builder.WithExtra(LocalizedTextDefinition.Text(extra));
            }
        }
        
        /// <summary>
        /// Returns null for a missing key but passes an empty value through, unlike the bool
        /// TryGetValue below.
        /// </summary>
        private static string GetValue(List<BackendStringPair> data, string name) {
            return data.Find(pair => pair.valueOne == name)?.valueTwo;
        }

        private static bool TryGetValue<T>(List<BackendStringPair> data, string name, Func<string, T> converter, out T value) {
            if (TryGetValue(data, name, out var rawValue)) {
                value = converter.Invoke(rawValue);
                return true;
            }

            value = default;
            return false;
        }

        private static T GetValue<T>(List<BackendStringPair> data, string name, Func<string, T> converter) {
            if (TryGetValue(data, name, out var value)) {
                return converter.Invoke(value);
            }

            return default;
        }

        /// <summary>
        /// Treats a missing key and an empty value alike: it returns false, with value set to null
        /// or empty.
        /// </summary>
        private static bool TryGetValue(List<BackendStringPair> data, string name, out string value) {
            value = data.Find(pair => pair.valueOne == name)?.valueTwo;
            return !string.IsNullOrEmpty(value);
        }
    }
}
