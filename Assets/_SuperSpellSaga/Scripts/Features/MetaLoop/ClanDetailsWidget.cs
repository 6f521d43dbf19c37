/*
 * Shows the full details of a single clan, plus a tooltip about its score. SetClan fills every
 * text field from the given clan. UpdateClanLeader can also be called on its own to refresh just
 * the leader name. The score tooltip is hidden during initialization, so it starts closed and
 * opens only when its button is pressed.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityUtilities.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ClanDetailsWidget : AWidget
    {
        [SerializeField] private LocalizedTextComponent leaderNameTxt;
        [SerializeField] private LocalizedTextComponent tagTxt;
        [SerializeField] private LocalizedTextComponent nameTxt;
        [SerializeField] private LocalizedTextComponent descriptionTxt;
        [SerializeField] private LocalizedTextComponent statusTxt;
        [SerializeField] private LocalizedTextComponent regionTxt;
        [SerializeField] private LocalizedTextComponent memberCountTxt;
        [SerializeField] private LocalizedTextComponent scoreTxt;
        [SerializeField] private LocalizedTextComponent creationTxt;
        [SerializeField] private LocalizedTextComponent requiredScoreTxt;
       
        [SerializeField] private Button scoreTooltipButton;
        [SerializeField] private AWidget scoreTooltip;

        public void SetClan(Clan clan)
        {
            UpdateClanLeader(clan);
            nameTxt.SetText(new FixedLocalizedText(clan.Name));
            memberCountTxt.SetText(new LocalizedText("label_memberCount_clanDetails", clan.MemberStorage.MemberCount, clan.MaximalMemberCount));
            scoreTxt.SetText(new LocalizedNumber(clan.Score));
            descriptionTxt.SetText(new FixedLocalizedText(clan.Description));
            tagTxt.SetText(new FixedLocalizedText("#" + clan.Tag));
            statusTxt.SetText(clan.GetStatusText());
            regionTxt.SetText(clan.Region.LocalizedName);
            // CreationDate goes through ToLocalTime before formatting, so the day shown follows
            // the device's time zone rather than the stored one.
            creationTxt.SetText(new LocalizedDate(clan.CreationDate.ToLocalTime(), false));
            requiredScoreTxt.SetText(new LocalizedNumber(clan.RequiredScore));
        }

        public void UpdateClanLeader(Clan clan)
        {
            // Takes the first member in the member list whose Level equals 3; that member's name
            // becomes the leader text.
            var leader = clan.MemberStorage.GetMembers().Find(x => x.Level == 3);
            leaderNameTxt.SetText(new FixedLocalizedText(leader.Name));
        }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            // The tooltip object is switched on and then hidden through the widget, so it always
            // begins hidden via Hide, whatever its active state was in the scene.
            scoreTooltip.gameObject.SetActive(true);
            scoreTooltip.Hide();
            scoreTooltipButton.onClick.AddListener(OnShowTooltip);
        }

        private void OnShowTooltip()
        {
            scoreTooltip.Show();
        }
    }
}
