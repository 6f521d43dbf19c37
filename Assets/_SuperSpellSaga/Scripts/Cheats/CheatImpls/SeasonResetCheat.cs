/*
 * Forces a season-ending state on the client for testing. It looks up the current user's area
 * definition and warns with a toast when that area is not endgame. It then empties the game event
 * service's event list and adds one running mock endgame event. A final toast says the season is
 * ending. No backend request is made here, so the change lives only in the client's event service.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Services;
using Assets._SuperSpellSaga.Scripts.Features.Offerwalls.Vos;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Facebook.Unity;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    /// <summary>
    /// Replaces the client's game events with one mock endgame season event.
    /// </summary>
    public class SeasonResetCheat : ICheat
    {
       
        public string Name { get => "Season Reset"; }
        public void Execute()
        {
            User user = GlobalContext.GetModel<IGameState>().User;
            // The endgame test reads the area definition from the game database by the current
            // user's area id.
            AreaDefinition areaDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.GetAreaDefinition(user.AreaDefinitionId.Value);
            // This check only shows a toast; the code below runs either way.
            if(!areaDefinition.IsEndgame())
            {
                GlobalContext.GetSignal<ShowToastSignal>()
                    .Dispatch(new ToastVO(new FixedLocalizedText("User not in endgame yet!")));
            }
            GameEventService gameEventService = GlobalContext.GetService<GameEventService>();
            // All current events are dropped, so only the mock event remains afterwards.
            gameEventService.Events.Clear();
            // The mock event is created with running status, so it counts as an active event in
            // the service's list.
            gameEventService.Events.Add(new GameEvent("Season Mock: END", "Endgame", EventStatus.Running, 1, 10, -1, null, true));

            // This toast always shows, so a user outside endgame sees both toasts.
            GlobalContext.GetSignal<ShowToastSignal>()
                .Dispatch(new ToastVO(new FixedLocalizedText("Season Ending!")));
        }
    }
}
