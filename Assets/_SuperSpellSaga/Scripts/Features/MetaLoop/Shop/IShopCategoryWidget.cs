/*
 * A shop category panel holding packages, which can be added, removed, listed and located as
 * RectTransforms, either by package or by a ShopPackElement predicate.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using GameUtilities.UISystem.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public interface IShopCategoryWidget
    {
        void SetActive(bool enabled);

        void AddPackage(IShopPackage shopPackage);

        void RemovePackage(IShopPackage shopPackage);

        RectTransform RectTransform { get;  }

        RectTransform CategoryAnchor { get; }

        List<IShopPackage> GetPackages();

        RectTransform GetPackageTransform(IShopPackage package);

        RectTransform GetPackageTransform(System.Predicate<ShopPackElement> predicate);
    }
}
