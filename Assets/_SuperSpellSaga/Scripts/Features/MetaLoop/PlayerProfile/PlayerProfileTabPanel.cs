/*
 * Fills the player-info tab of the profile dialog from a PublicPlayerProfile: name, tag, join
 * date, score, six stat rows, clan info, an optional clan-promotion widget, and an achievements
 * block that is visible only on the local player's own profile. SetData keeps the profile in a
 * field that UpdateClanUI and OnMemberLevelChanged read later, so SetData has to run before the
 * promotion widget can raise its change event. When that event fires, the panel asks ClanService
 * for the member again, updates or drops the stored clan info, and redraws both clan widgets.
 */
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using _SuperSpellSaga.Scripts.UISystem.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Widgets;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Native;
using Galbezo.Scripts.Logger;
using UnityEngine;
using GameUtilities.Communication.Registries.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{
    public class PlayerProfileTabPanel : ProfileTabPanel
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(PlayerProfileTabPanel));
        
        [SerializeField] private Stats stats;
        [SerializeField] private PlayerInfo playerInfo;
        [SerializeField] private PlayerProfileClanInfoWidget clanInfoWidget;
        [SerializeField] private PlayerProfileClanPromotionWidget promotionWidget;
        [SerializeField] private Achievements achievements;

        /// <summary>
        /// The last profile passed to SetData. It is null before that call, and
        /// OnMemberLevelChanged writes to its Clan data.
        /// </summary>
        private PublicPlayerProfile profile;

        public override void SetData(PublicPlayerProfile profile)
        {
            // The field must be set before UpdateClanUI runs, because that method reads the field
            // rather than taking a parameter.
            this.profile = profile;
            UpdatePlayerInfo(profile);
            UpdateStats(profile.PublicProfile);
            UpdateClanUI();
            achievements.Container.SetActive(profile.PublicProfile.IsLocalPlayer);
        }

        /// <summary>
        /// There are two outcomes. If the profile has a clan, the info widget is shown, and the
        /// promotion widget is shown only when ClanService allows changing this player's member
        /// level. If there is no clan, both widgets are hidden.
        /// </summary>
        private void UpdateClanUI()
        {
            if (profile.Clan != null)
            {
                ClanService clanService = GlobalContext.GetService<ClanService>();
                // The permission check uses the viewed player's tag, not the local player's tag.
                if (clanService.MemberLevelHandler.CanChangeMemberLevel(profile.Score.Tag))
                {
                    promotionWidget.SetPlayer(profile.Score.Tag);
                    promotionWidget.Show();
                }
                else
                {
                    promotionWidget.Hide();
                }

                clanInfoWidget.SetClanInfo(profile.Score.ClanTag, profile.Clan);
                clanInfoWidget.Show();
                // Returning here keeps the two Hide calls below from undoing the Show calls above.
                return;
            }
            

            clanInfoWidget.Hide();
            promotionWidget.Hide();
        }
        
        private void UpdatePlayerInfo(PublicPlayerProfile profile)
        {
            var scoreData = profile.Score;
            playerInfo.PlayerNameTxt.SetText(new FixedLocalizedText(scoreData.Name.Value));
            // A '#' is put in front of the raw tag, so the tag ABC123 is shown as "#ABC123".
            playerInfo.PlayerTagTxt.SetText(new FixedLocalizedText('#' + scoreData.Tag));

            // CreatedAtTimestamp is read as milliseconds and passed as the parameter of the
            // "joined" label.
            var joinedDate = LocalizedDate.FromMilliseconds(profile.PublicProfile.CreatedAtTimestamp);
            playerInfo.JoinedTxt.SetText(new LocalizedText("label_playerProfile_joined", joinedDate));

            playerInfo.ScoreTxt.SetText(new LocalizedNumber(scoreData.Score.Value));
        }

        /// <summary>
        /// Each row pairs a label key with the value from GetStat, so a stat missing from the
        /// profile shows as 0 instead of failing.
        /// </summary>
        private void UpdateStats(PublicProfile publicProfile)
        {
            stats.AreaTxt.SetText(
                new LocalizedText("label_playerProfile_area"),
                GetStat(publicProfile, EPlayerStatTypes.AreaUnlocked)
            );

            stats.StageTxt.SetText(
                new LocalizedText("label_playerProfile_stage"),
                GetStat(publicProfile, EPlayerStatTypes.StageUnlocked)
            );

            stats.MatchesPlayedTxt.SetText(
                new LocalizedText("label_playerProfile_matches_played"),
                GetStat(publicProfile, EPlayerStatTypes.MatchPlayed)
            );

            stats.MatchesWonTxt.SetText(
                new LocalizedText("label_playerProfile_matches_won"),
                GetStat(publicProfile, EPlayerStatTypes.MatchWon)
            );

            stats.MatchesLostTxt.SetText(
                new LocalizedText("label_playerProfile_matches_lost"),
                GetStat(publicProfile, EPlayerStatTypes.MatchLost)
            );

            stats.HeroesUnlockedTxt.SetText(
                new LocalizedText("label_playerProfile_heroes"),
                GetStat(publicProfile, EPlayerStatTypes.HeroUnlocked)
            );
        }


        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            achievements.HeadlineTxt.SetText(new LocalizedText("label_gameService_android"));

            // Both listeners are added once, at widget initialisation, and not on every SetData
            // call.
            achievements.ShowButton.AddListener(OnShowNativeAchievementUI);
            promotionWidget.MemberChangedEvent += OnMemberLevelChanged;
        }


        /// <summary>
        /// The member is looked up again in the local player's clan. If the lookup returns null,
        /// profile.Clan is cleared, so the UpdateClanUI call below hides both clan widgets.
        /// </summary>
        private void OnMemberLevelChanged()
        {
            ClanMember member = GlobalContext.GetService<ClanService>().GetMemberOfPlayerClan(profile.Score.Tag);
            if (member != null)
            {
                profile.Clan.MemberLevel = member.Level;
            }
            else
            {
                profile.Clan = null;
            }
            UpdateClanUI();
        }

        [Serializable]
        private class Stats
        {
            public UIKeyValuePair AreaTxt;
            public UIKeyValuePair StageTxt;
            public UIKeyValuePair MatchesPlayedTxt;
            public UIKeyValuePair MatchesWonTxt;
            public UIKeyValuePair MatchesLostTxt;
            public UIKeyValuePair HeroesUnlockedTxt;
        }

        [Serializable]
        private class PlayerInfo
        {
            public LocalizedTextComponent PlayerNameTxt;
            public LocalizedTextComponent PlayerTagTxt;
            public LocalizedTextComponent JoinedTxt;
            public LocalizedTextComponent ScoreTxt;
        }

        [Serializable]
        private class Achievements
        {
            public GameObject Container;
            public LabeledIconButton ShowButton;
            public LocalizedTextComponent HeadlineTxt;
        }

        /// <summary>
        /// Returns the stat's score plus statModifier. If the profile has no such stat, it returns
        /// statModifier alone. For example, a score of 12 with modifier 1 shows 13, and a missing
        /// stat with the default modifier shows 0. Every caller in this class passes the default
        /// modifier.
        /// </summary>
        private ILocalizedText GetStat(PublicProfile profile, EPlayerStatTypes statType, int statModifier = 0)
        {
            PlayerStat stat = profile.GetStat(statType);
            if (stat != null)
            {
                return new LocalizedNumber(stat.Score + statModifier);
            }

            return new LocalizedNumber(statModifier);
        }

        /// <summary>
        /// Asks IGameServices to show the native achievement dialog. Unlike the method below, it
        /// does not check the login state first.
        /// </summary>
        private void OnShowNativeAchievementUI()
        {
            LOGGER.LogInfo("Request Native Achievement Dialog!");
            GlobalContext.GetService<IGameServices>().ShowNativeAchievementDialog();
        }

        /// <summary>
        /// If the player is logged in to the game service, the native dialog opens. Otherwise a
        /// popup with a header, a message and an OK button is dispatched through OpenDialogSignal.
        /// </summary>
        private void ShowNativeAchievementsOniOS()
        {
            IGameServices gameService = GlobalContext.GetService<IGameServices>();
            if (gameService.IsLoggedIn)
            {
                gameService.ShowNativeAchievementDialog();
            }
            else
            {
                PopUpDialogContext context = new PopUpDialogContext();
                context.HeaderText = new LocalizedText("label_gc_achievements_header");
                context.MessageText = new LocalizedText("label_gc_achievements_desc");

                context.AddButton(DefaultPopUpButtonLabels.Ok);

                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
            }
        }
    }
}
