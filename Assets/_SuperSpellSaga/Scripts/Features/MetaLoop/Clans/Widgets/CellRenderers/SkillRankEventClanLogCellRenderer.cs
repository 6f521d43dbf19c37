/*
 * Renders a clan event in which a user reached a new hero skill rank. The fixed message is set
 * once at initialisation. Each applied entry reads the hero rank, hero id and skin id from the
 * event parameters and resolves the hero definition from the game database. It then takes a pooled
 * UI character for the chosen skin and hands it to the hero anchor, along with the rank and hero
 * name texts. Destroying the widget tells the anchor to destroy its hero, and the button opens the
 * target user's profile on the player stats tab.
 */
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets.CellRenderers
{
    public class SkillRankEventClanLogCellRenderer : DynamicCellRenderer<ClanLogMessage>
    {
        #region Inspector

        [SerializeField]
        private LocalizedTextComponent nameTxt;

        [SerializeField]
        private LocalizedTextComponent rankTxt;

        [SerializeField]
        private LocalizedTextComponent heroNameTxt;

        [SerializeField]
        private LocalizedTextComponent messageTxt;

        [SerializeField]
        private BaseButton button;

        [SerializeField]
        private HeroAnchor heroAnchor;

        #endregion

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            this.button.AddListener(this.OnClicked);
            // Set once because the label key is identical for every skill rank entry.
            this.messageTxt.SetText(new LocalizedText("label_skillRankEvent_eventLog"));
        }

        protected override void OnDataApplied()
        {
            base.OnDataApplied();

            EventClanLogMessage message = this.data.GetMessage<EventClanLogMessage>();
            this.nameTxt.SetText(new FixedLocalizedText(message.TargetUserName));
            // The values come from named integer parameters of the event; for example, heroRank 5,
            // heroId 12 and skinId 0 show rank 5 with skin 0 of character 12.
            int rank = message.Parameters.GetInt("heroRank");
            int heroId = message.Parameters.GetInt("heroId");
            int skinId = message.Parameters.GetInt("skinId");
            // The definition supplies both the skin's UI prefab and the character name key used
            // below.
            CharacterDefinition heroDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacter(heroId);
            // The hero instance is taken from PrefabPool, keyed by the skin's UI prefab, rather
            // than instantiated directly.
            HeroView hero = PrefabPool.Get<UISpineCharacter>(heroDefinition.GetSkin(skinId).LoadUiPrefab());

            this.heroAnchor.SetHero(hero, -1);
            // The rank goes through LocalizedNumber, so its formatting is handled by the
            // localization layer rather than by int.ToString.
            this.rankTxt.SetText(new LocalizedNumber(rank));
            // CharacterName is used as a localization key, unlike the user name, which is shown as
            // fixed text.
            this.heroNameTxt.SetText(new LocalizedText(heroDefinition.Details.CharacterName));
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();

            // The anchor's hero is destroyed together with the widget, after the base teardown.
            this.heroAnchor.DestroyHero();
        }

        private void OnClicked()
        {
            EventClanLogMessage message = this.data.GetMessage<EventClanLogMessage>();
            GlobalContext.GetSignal<ShowPlayerProfileSignal>().Dispatch(message.TargetUserTag, EPlayerProfileTabs.PlayerStats);
        }
    }
}
