/*
 * Asks the backend to generate the endgame reward for a season with a POST to
 * reward/generateendgamereward. Once the updated BackendUser returns, it schedules a map
 * transition from the old player state to the new one. Errors go to LogExceptionHandler. The
 * non-generic promise resolves after ScheduleMapTransitionSignal is dispatched, or rejects if the
 * request or the handling fails.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class GenerateEndgameRewardRequest : ASuperSpellBackendRequest<GenerateEndgameRewardRequest>
    {
        public const string PATH = "reward/generateendgamereward";
        public override string Path
        {
            get { return PATH; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.POST; }
        }

        public static IPromise SendRequest(string seasonId, bool withIndicator = true)
        {
            var backendData = new BackendGenericValue<string>{value=seasonId};
            var handle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise();
            SendRequest<BackendUser>(backendData, withIndicator, LogExceptionHandler)
                .Then(backendUser =>
                {
                    // Built from the game state's user before HandleBackendUser runs, so it
                    // captures the state prior to this response.
                    var oldPlayerProfileSnapshot = new PlayerProfileSnapshot(GlobalContext.GetModel<IGameState>().User);
                    var newUser = BackendResponseHandler.HandleBackendUser(handle, backendUser);
                    var newPlayerProfileSnapshot = new PlayerProfileSnapshot(newUser);

                    var mapTransition = new MapTransition
                    {
                        PreviousState = oldPlayerProfileSnapshot,
                        NewState = newPlayerProfileSnapshot,
                        PositionGetter = new MapStagePositionGetter(oldPlayerProfileSnapshot.WorldState.StageId),
                        ScrollToSource = true,
                    };

                    // Dispatched before resolving, so the transition is already scheduled when the
                    // caller's continuation runs.
                    GlobalContext.GetSignal<ScheduleMapTransitionSignal>().Dispatch(mapTransition);
                    returnPromise.Resolve();
                })
                .Catch(ex =>
                {
                    returnPromise.Reject(ex);
                });
            return returnPromise;
        }
    }
}
