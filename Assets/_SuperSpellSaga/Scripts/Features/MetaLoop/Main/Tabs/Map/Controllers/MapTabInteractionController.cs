/*
 * Handles the map tab's own buttons. Most buttons open a dialog or the local player's profile
 * through global signals. Play opens the area boss widget instead of matchmaking when the profile
 * is ready for the boss fight. The quest collect button cycles the map's scroll through
 * collectable quest slots of the current area, and a counter kept between clicks advances the
 * choice each time.
 */
using GameUtilities.Communication.Registries.impl;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.AreaBoss;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WorldMap;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using DG.Tweening;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Controllers
{
    public class MapTabInteractionController : MapTabPanel.IMapInteractionController
    {
        private readonly AreaWorldWidget areaWorldWidget;
        private readonly AreaBossWidget areaBossWidget;
        /// <summary>
        /// Persists across clicks to pick the next collectable; it is reduced modulo the current
        /// count, so a shrinking list cannot push it out of range.
        /// </summary>
        private int questSelectionCounter;

        public MapTabInteractionController(AreaWorldWidget areaWorldWidget, AreaBossWidget areaBossWidget)
        {
            this.areaWorldWidget = areaWorldWidget;
            this.areaBossWidget = areaBossWidget;
        }

        public void OnPlayClicked()
        {
            var profile = GlobalContext.GetModel<IGameState>().User;
            if (profile.IsReadyForAreaBossFight())
            {
                areaBossWidget.Show(false);
            }
            else
            {
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<DefaultMatchmakingDialog>();
            }
        }

        public void OnPlayerProfileClicked()
        {
            ShowUserProfile(EPlayerProfileTabs.PlayerStats);
        }

        public void OnAchievementsClicked()
        {
            ShowUserProfile(EPlayerProfileTabs.Achievements);
        }

        public void OnOptionsClicked()
        {
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<GameOptionsDialog>();
        }

        public void OnHeroClicked()
        {
            var profile = GlobalContext.GetModel<IGameState>().User;
            
            var dialog = new SpellTreeDialogContext(profile.HeroStorage.ActiveHero);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SpellTreeDialog>(dialog);
        }

        public void OnWorldMapClicked()
        {
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<WorldMapDialog>();
        }

        public void OnQuestCollectButtonClicked()
        {
            // Pooled list filled by QuestService and returned to the pool at the end, whether or
            // not anything was found.
            var collectables = ListPool<MapSlot>.Get();
            var areaId = GlobalContext.GetService<MapProgressService>().GetCurrentAreaId();
            GlobalContext.GetService<QuestService>().GetCollectableQuests(areaId, collectables);

            if (collectables.Count > 0)
            {
                // Increments before indexing. With 3 collectables and the counter at 0, clicks
                // pick indices 1, 2, 0, 1 and so on; with 1 collectable the index is always 0.
                questSelectionCounter = (questSelectionCounter + 1) % collectables.Count;
                var collectable = collectables[questSelectionCounter];
                // Scrolls to the chosen slot by its definition id over 0.5 with a linear ease.
                areaWorldWidget.Scroller.ScrollToSlot((int) collectable.MapSlotDefinition.Id,
                    ScrollParams.Create(0.5f, Ease.Linear, false));
            }

            ListPool<MapSlot>.Pool(collectables);
        }

        /// <summary>
        /// Always shows the local player's profile, chosen by its player tag, with the given tab
        /// open.
        /// </summary>
        private void ShowUserProfile(EPlayerProfileTabs tab)
        {
            var profile = GlobalContext.GetModel<IGameState>().User;
            GlobalContext.GetSignal<ShowPlayerProfileSignal>().Dispatch(profile.PlayerTag, tab);
        }
    }
}
