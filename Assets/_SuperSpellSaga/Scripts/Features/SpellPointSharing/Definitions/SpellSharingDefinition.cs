/*
 * Editor-created asset holding spell point sharing settings: a cap on received soft currency and,
 * per spell category, a request size, points per spending and income per point. Each getter looks
 * up the entry for the category and returns 0 when none matches, so an unlisted category gives
 * zero income in ShareSpellPointsHandler.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Definitions
{
    [CreateAssetMenu(menuName = "SuperSpellSaga/Meta/SpellPoint Sharing - Definition")]
    public class SpellSharingDefinition : ScriptableObject
    {
        [SerializeField]
        private int softCurrencyCap;
        public int SoftCurrencyCap { get { return softCurrencyCap; } }

        [SerializeField]
        private List<CategoryEntry> categories;

        public int GetRequestSize(SpellCategoryDefinition category)
        {
            // List.Find returns the first match, so with duplicate category entries the later ones
            // are ignored.
            CategoryEntry entry = categories.Find(inList => inList.Category == category);
            return entry == null ? 0 : entry.RequestSize;
        }

        public int GetIncomePerPoint(SpellCategoryDefinition category)
        {
            CategoryEntry entry = categories.Find(inList => inList.Category == category);
            return entry == null ? 0 : entry.IncomePerPoint;
        }

        public int GetPointsPerSpending(SpellCategoryDefinition category)
        {
            CategoryEntry entry = categories.Find(inList => inList.Category == category);
            return entry == null ? 0 : entry.PointsPerSpending;
        }

        [Serializable]
        private class CategoryEntry
        {
            public SpellCategoryDefinition Category;
            
            public int RequestSize;
            public int PointsPerSpending;
            public int IncomePerPoint;
        }
    }  
}
