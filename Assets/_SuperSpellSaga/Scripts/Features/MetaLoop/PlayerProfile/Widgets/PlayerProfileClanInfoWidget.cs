/*
 * Shows the viewed player's clan name, the localized name of their member level and the clan icon.
 * It also has a button that dispatches ShowClanDetailsSignal with the stored clan tag. SetClanInfo
 * has to run before that button is pressed, because the tag is null until then.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;

using UnityEngine;

using GameUtilities.Communication.Registries.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Widgets
{
    public class PlayerProfileClanInfoWidget : AWidget
    {
        [SerializeField] private LocalizedTextComponent clanNameTxt;
        [SerializeField] private LocalizedTextComponent memberLevelTxt;
        [SerializeField] private ClanIconWidget iconWidget;

        [SerializeField, PrefabLink] private LabelButton showClanButton;

        /// <summary>
        /// Kept because the button handler needs the tag after SetClanInfo returns. PlayerClanInfo
        /// itself is not stored.
        /// </summary>
        private string clanTag;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            showClanButton.SetLabel(new LocalizedText("label_clan_playerProfile"));
            showClanButton.AddListener(OnShowClan);
        }

        public void SetClanInfo(string clanTag, PlayerClanInfo clanInfo)
        {
            this.clanTag = clanTag;
            ClanService clanService = GlobalContext.GetService<ClanService>();
            clanNameTxt.SetText(new FixedLocalizedText(clanInfo.ClanName));
            // The name shown for the member level is looked up through ClanService, not read from
            // clanInfo.
            memberLevelTxt.SetText(clanService.GetMemberLevelName(clanInfo.MemberLevel));
            iconWidget.SetIcon(clanInfo.ClanIcon);
        }

        private void OnShowClan()
        {
            GlobalContext.GetSignal<ShowClanDetailsSignal>().Dispatch(clanTag);
        }

    }
}
