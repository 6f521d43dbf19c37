/*
 * Fills a shop pack element for spell point packages. It instantiates a spell card loaded from an
 * asset path and shows the package's spell with its mana type's shop background. The description
 * is marked as locked when the player's copy of that spell is locked, and the character's shop
 * cover is passed to the item together with the card.
 */
using System;

using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Object = System.Object;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.VisualsDefinitions
{
    [Serializable]
    public class SpellpointsVisualsProvider : IShopPackVisualsProvider
    {
        [SerializeField, AssetPath(typeof(SpellCardVisualizer))] private string spellCard;
        
        public void Setup(IShopPackageContext context, ShopPackElement element)
        {
            if (context is SpellpointShopPackageContext castedContext)
            {
                SpellCardVisualizer widget = UnityEngine.Object.Instantiate(GlobalContext.GetService<AssetLoadingService>().LoadAsset<SpellCardVisualizer>(spellCard), element.ItemAnchor);
                // The background is passed as a loader callback rather than as an already loaded
                // asset.
                widget.SetSpell(castedContext.Spell, () => castedContext.Spell.ManaType.LoadShopCardBackground());

                // The character id is cast to int for the hero lookup. A missing hero or spell in
                // the player's storage yields false, so the description is not marked locked.
                bool spellLocked = GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHero((int)castedContext.Character.Id)?.SpellTree.GetSpell(castedContext.Spell)?.IsLocked() ?? false;
                element.Description.SetUnlock(spellLocked);
                ShopPackItemWidgetContext itemContext = new(widget.transform, castedContext.Character.Details.ShopCover);
                element.Item.Setup(itemContext);
            }
        }
    }
}
