/*
 * Turns a batch of rewards into notifications. Execute walks every reward item and picks a handler
 * by its RewardType. Each handler adds an event id and definition id pair to the global
 * NotificationService when the reward unlocked or discovered something. Reward types other than
 * hero runes, spell points and skin fragments are ignored.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Notifications
{
    public class UpdateNotificationsFromRewardCommand : ICommand<Reward>
    {
        /// <summary>
        /// Event ids sent to NotificationService; each notification pairs one of these with the id
        /// of the hero, spell slot or skin it concerns.
        /// </summary>
        private const int NEW_HERO_EVENT = 21;
        private const int NEW_SPELL_EVENT = 1;
        private const int NEW_SPELL_UPGRADE = 2;
        private const int NEW_SKIN_EVENT = 11;
        private const int RARE_SKIN_EVENT = 12;

        public void Execute(Reward reward)
        {
            foreach (IReward rewardItem in reward.Rewards)
            {
                switch (rewardItem.RewardType)
                {
                    case ERewardType.HERO_RUNES:
                        // The as-cast relies on RewardType agreeing with the item's concrete
                        // class.
                        OnHeroRunesReceived(rewardItem as HeroRunesReward);
                        break;
                    case ERewardType.SPELL_POINTS:
                        OnSpellPointsReceived(rewardItem as SpellPointsReward);
                        break;
                    case ERewardType.SKIN_FRAGMENT:
                        OnSkinFragmentReceived(rewardItem as SkinFragmentReward);
                        break;
                }
            }
        }

        private void OnHeroRunesReceived(HeroRunesReward heroRunesReward)
        {
            if (heroRunesReward.UnlockedHero)
            {
                AddNotification(NEW_HERO_EVENT, (int)heroRunesReward.Hero.Definition.Id);
            }
        }

        private void OnSpellPointsReceived(SpellPointsReward spellPointsReward)
        {
            // The two checks are independent, so one reward can add both a new-spell and an
            // upgrade notification for the same spell slot id.
            if (spellPointsReward.UnlockedSpell)
            {
                AddNotification(NEW_SPELL_EVENT, (int)spellPointsReward.Spell.SpellSlotDefinitionId);
            }

            if (spellPointsReward.UnlockedUpgrade)
            {
                AddNotification(NEW_SPELL_UPGRADE, (int)spellPointsReward.Spell.SpellSlotDefinitionId);
            }
        }

        private void OnSkinFragmentReceived(SkinFragmentReward skinFragmentReward)
        {
            // Unlocking wins over discovering: a skin that is both unlocked and discovered yields
            // only the NEW_SKIN_EVENT notification.
            if (skinFragmentReward.UnlockedSkin)
            {
                AddNotification(NEW_SKIN_EVENT, skinFragmentReward.Skin.Id);
            }
            else if (skinFragmentReward.DiscoveredSkin)
            {
                AddNotification(RARE_SKIN_EVENT, skinFragmentReward.Skin.Id);
            }
        }

        private void AddNotification(int eventId, int definitionId)
        {
            GlobalContext.GetService<NotificationService>().AddNotification(eventId, definitionId);
        }
    }
}
