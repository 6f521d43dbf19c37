/*
 * Fills the text labels of an area-pack offer from an IShopPackage. Bonus, price and name come
 * from the package description and cost. The hard-currency, soft-currency and spell-point amounts
 * come from the minimum values in the pack's reward list. The last label names either the hero or
 * the skin the pack unlocks, chosen through TryGetReward.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public class AreaPackTextWidget : AWidget
    {
        [SerializeField]
        private LocalizedTextComponent headerTextLoca;

        [SerializeField]
        private LocalizedTextComponent heroUnlockLocaText;

        [SerializeField]
        private LocalizedTextComponent hcAmountTextLoca;

        [SerializeField]
        private LocalizedTextComponent scAmountTextLoca;

        [SerializeField]
        private LocalizedTextComponent spellAmountTextLoca;

        [SerializeField]
        private LocalizedTextComponent bonusValue;

        [SerializeField]
        private LocalizedTextComponent priceText;

        public void SetShopPackage(IShopPackage shopPackage)
        {
            this.bonusValue.SetKey("label_shop_areapack_bonus", shopPackage.Description.BonusValue);
            this.priceText.SetText(shopPackage.Cost.GetCostText());

            this.headerTextLoca.SetText(shopPackage.Description.Name.Create());

            // Each amount below uses the MinValue of the first reward pair of that type, converted
            // by the int cast; for example, a MinValue of 250.0 shows as 250.
            RewardDefinition areaPackReward = shopPackage.GetContext<AreaPackShopPackageContext>().Reward;
            this.hcAmountTextLoca.SetKey("label_shop_areapack_hc",
                new LocalizedNumber((int) areaPackReward.RewardList
                    .Find(pair => pair.RewardType == ERewardType.HARD_CURRENCY).MinValue));
            this.scAmountTextLoca.SetKey("label_shop_areapack_sc",
                new LocalizedNumber((int) areaPackReward.RewardList
                    .Find(pair => pair.RewardType == ERewardType.SOFT_CURRENCY).MinValue));
            this.spellAmountTextLoca.SetKey("label_shop_area_pack_spellbook",
                new LocalizedNumber((int) areaPackReward.RewardList
                    .Find(pair => pair.RewardType == ERewardType.SPELL_POINTS).MinValue));

            // Hero runes take precedence: a pack with both hero runes and skin fragments names the
            // hero. With neither, the unlock label keeps whatever text it already had. In both
            // branches only the first defined reward of the matching pair is read.
            if (this.TryGetReward(areaPackReward.RewardList, ERewardType.HERO_RUNES, out RewardPair reward))
            {
                CharacterDefinition hero = reward.DefinedRewards[0].Definition as CharacterDefinition;
                this.heroUnlockLocaText
                    .SetKey("label_shop_areapack_unlock", new LocalizedText(hero.Details.CharacterName));
            }
            else if (this.TryGetReward(areaPackReward.RewardList, ERewardType.SKIN_FRAGMENT, out reward))
            {
                SkinDefinition skin = reward.DefinedRewards[0].Definition as SkinDefinition;
                this.heroUnlockLocaText
                    .SetKey("label_shop_areapack_unlock_skin", new LocalizedText(skin.SkinName));
            }
        }

        /// <summary>
        /// Returns false with a null out value when the list is null or holds no pair of the
        /// requested type; otherwise it hands back the first matching pair.
        /// </summary>
        private bool TryGetReward(List<RewardPair> rewards, ERewardType rewardType, out RewardPair rewardPair)
        {
            rewardPair = null;
            if (rewards == null)
            {
                return false;
            }

            rewardPair = rewards.Find(x => x.RewardType == rewardType);
            return rewardPair != null;
        }
    }
}
