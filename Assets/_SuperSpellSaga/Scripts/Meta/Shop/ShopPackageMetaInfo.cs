using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    /// <summary>
    /// Listing information of a shop package: its category and a meta value set with it.
    /// </summary>
    [Serializable]
    public class ShopPackageMetaInfo
    {
        [SerializeField] private EShopPackageCategory category;
        [SerializeField] private int value;

        public EShopPackageCategory Category => category;

        public static ShopPackageMetaInfo Create(EShopPackageCategory category, int value)
        {
            return new ShopPackageMetaInfo { category = category, value = value };
        }
    }
}
