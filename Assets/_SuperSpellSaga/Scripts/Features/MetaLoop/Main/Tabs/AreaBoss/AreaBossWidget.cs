/*
 * Area boss popup with three buttons wired on initialization: boss fight, normal fight and close.
 * The boss button first checks that the current user is ready for an area boss fight. If so, it
 * looks up the user's current area definition in the game database and opens the default
 * matchmaking dialog for that area's boss game mode, with a boss header intro. The normal button
 * opens the same dialog without a context, and close hides the widget.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking.INtros;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.AreaBoss
{
    public class AreaBossWidget : AWidget
    {
        /// <summary>
        /// Static logger shared by every instance of the widget.
        /// </summary>
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AreaBossWidget));

        [PrefabLink]
        [SerializeField] private Button bossFightButton;
        [PrefabLink]
        [SerializeField] private Button normalFightButton;
        [PrefabLink]
        [SerializeField] private Button closeButton;
        [SerializeField] private Image bossImage;
        [SerializeField] private LocalizedTextComponent headlineLocaText;
        [SerializeField] private LocalizedTextComponent infoLocaText;
        
        protected override void InitializeWidget()
        {
            // Base initialization runs before the button listeners are added.
            base.InitializeWidget();

            bossFightButton.onClick.AddListener(RequestBossBattle);
            normalFightButton.onClick.AddListener(RequestNormalBattle);
            closeButton.onClick.AddListener(Close);
        }        

        private void RequestBossBattle()
        {
            LOGGER.LogInfo("Button Clicked: Request Boss Fight!");

            User user = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGameState>().User;
            // When the user is not ready, the click is only logged; no dialog opens.
            if (!user.IsReadyForAreaBossFight())
            {
                LOGGER.LogInfo("Button Clicked: Player not ready for a boss fight yet!");
                return;
            }
            var db = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<Features.Common.Services.GameDatabaseModel>().Database;
            var currentAreaDefinition = db.GetAreaDefinition(user.AreaDefinitionId.Value);
            // The matchmaking context is built for the game mode the current area names as its
            // boss mode.
            var dialogContext = new MatchmakingDialogContext(currentAreaDefinition.AreaBossGameMode);
            // The intro header uses the localized boss matchmaking label key.
            dialogContext.CustomIntroSetup = new DefaultMatchmakingIntroSetup(
                new LocalizedText("label_matchmaking_header_boss")
            );
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<UISystem.Signals.OpenDialogSignal>().Dispatch<DefaultMatchmakingDialog>(dialogContext);
        }

        private void RequestNormalBattle()
        {
            // No context is passed, so no boss game mode or custom intro is applied.
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<UISystem.Signals.OpenDialogSignal>().Dispatch<DefaultMatchmakingDialog>();
        }

        /// <summary>
        /// Public, so other code can hide the widget as the close button does.
        /// </summary>
        public void Close()
        {
            this.Hide();
        }
    }
}
