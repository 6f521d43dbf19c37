/*
 * Serialized shop data holding two package definition lists and a spellbook database. A lookup by
 * id searches both lists.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    [Serializable]
    public class ShopDatabase
    {
        [SerializeField] private SpineSpellbookDatabase spineSpellbookDatabase;

        [SerializeField] private List<InAppPurchaseDefinition> iapPacks;
        [SerializeField] private List<ShopPackageDefinition> shopPacks;

        public SpineSpellbookDatabase SpineSpellbookDatabase => spineSpellbookDatabase;

        public List<ShopPackageDefinition> ShopPacks
        {
            get => shopPacks;
            set => shopPacks = value;
        }

        public List<InAppPurchaseDefinition> IapPacks
        {
            get => iapPacks;
            set => iapPacks = value;
        }

        public ShopPackageDefinition FindShopPackage(int definitionId)
        {
            // The IAP list is searched first, so an id present in both lists resolves to the IAP
            // entry. Id is cast to int for the comparison, and null is returned when neither list
            // has the id.
            ShopPackageDefinition package = iapPacks.Find(definition => (int) definition.Id == definitionId);
            if (package == null)
            {
                package = shopPacks.Find(definition => (int) definition.Id == definitionId);
            }

            return package;
        }
    }
}
