/*
 * Shop visuals provider whose Setup does nothing, leaving any element it receives unchanged for
 * every context.
 */
using System;

using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Definitions;
using UnityEngine;
using Object = System.Object;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.VisualsDefinitions
{
    public class AreaPackVisualsProvider : IShopPackVisualsProvider
    {
        public void Setup(IShopPackageContext context, ShopPackElement element)
        {
        }
    }
}
