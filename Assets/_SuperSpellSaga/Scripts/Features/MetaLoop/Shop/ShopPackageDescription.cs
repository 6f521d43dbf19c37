/*
 * Serialized display and placement data for a shop package: four localized texts plus a category,
 * bonus value, feature and default placement. Fields are read-only from outside and the
 * constructor is private, so code builds instances through the nested Builder while Unity fills
 * them from serialized data. The free pack category matches the default placement to pick a widget
 * for packages that are not ad offers.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    [Serializable]
    public class ShopPackageDescription
    {
        [SerializeField] private LocalizedTextDefinition name;
        [SerializeField] private LocalizedTextDefinition description;
        [SerializeField] private LocalizedTextDefinition details;
        [SerializeField] private LocalizedTextDefinition extra;

        /// <summary>
        /// Each FormerlySerializedAs attribute lets Unity load values saved under the capitalised
        /// field name.
        /// </summary>
        [SerializeField] [FormerlySerializedAs("Category")]
        private EShopPackageCategory category;

        [SerializeField] [FormerlySerializedAs("BonusValue")]
        private int bonusValue;

        [SerializeField] [FormerlySerializedAs("Feature")]
        private EFeatures feature;

        [SerializeField] [FormerlySerializedAs("DefaultShopPlacement")]
        private EShopPlacement defaultShopPlacement;

        public LocalizedTextDefinition Name => name;
        public LocalizedTextDefinition Description => description;
        public LocalizedTextDefinition Details => details;
        public LocalizedTextDefinition Extra => extra;

        public EShopPackageCategory Category => category;
        public int BonusValue => bonusValue;
        public EFeatures Feature => feature;
        public EShopPlacement DefaultShopPlacement => defaultShopPlacement;

        /// <summary>
        /// The constructor is private, yet the nested Builder can still set the private fields in
        /// its object initializer.
        /// </summary>
        private ShopPackageDescription()
        {
        }


        /// <summary>
        /// Fluent builder whose fields start at defaults: empty texts, the Specials category, the
        /// Other placement, a zero bonus and the default EFeatures value. Any With call left out
        /// keeps that default.
        /// </summary>
        public class Builder
        {
            private LocalizedTextDefinition name = LocalizedTextDefinition.Empty;
            private LocalizedTextDefinition desc = LocalizedTextDefinition.Empty;
            private LocalizedTextDefinition details = LocalizedTextDefinition.Empty;
            private LocalizedTextDefinition extra = LocalizedTextDefinition.Empty;

            private EShopPackageCategory category = EShopPackageCategory.Specials;
            private int bonusValue;
            private EFeatures feature;
            private EShopPlacement defaultShopPlacement = EShopPlacement.Other;

            /// <summary>
            /// Each With method overwrites one field and returns this same builder, so calls chain
            /// and a repeated call keeps the last value.
            /// </summary>
            public Builder WithName(LocalizedTextDefinition name)
            {
                this.name = name;
                return this;
            }

            public Builder WithDescription(LocalizedTextDefinition desc)
            {
                this.desc = desc;
                return this;
            }

            public Builder WithDetails(LocalizedTextDefinition details)
            {
                this.details = details;
                return this;
            }

            public Builder WithExtra(LocalizedTextDefinition extra)
            {
                this.extra = extra;
                return this;
            }

            public Builder WithCategory(EShopPackageCategory category)
            {
                this.category = category;
                return this;
            }

            public Builder WithBonusValue(int bonusValue)
            {
                this.bonusValue = bonusValue;
                return this;
            }

            public Builder WithFeature(EFeatures feature)
            {
                this.feature = feature;
                return this;
            }

            public Builder WithDefaultShopPlacement(EShopPlacement placement)
            {
                defaultShopPlacement = placement;
                return this;
            }

            /// <summary>
            /// Copies the builder's current values into a new description. Later With calls change
            /// only the builder, so it can be reused to build more descriptions.
            /// </summary>
            public ShopPackageDescription Build()
            {
                return new ShopPackageDescription
                {
                    name = name,
                    description = desc,
                    details = details,
                    extra = extra,
                    category = category,
                    bonusValue = bonusValue,
                    feature = feature,
                    defaultShopPlacement = defaultShopPlacement
                };
            }
        }
    }
}
