/*
 * When the loading-screen context is installed, it finishes the base installation and then tells
 * the global context that the game state is now Loading.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Commands;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.GameContexts;

namespace Assets._SuperSpellSaga.Scripts.Features.GameLoading
{
    public class LoadingScreenContextComponent : SuperSpellSagaGameContext
    {
        protected override void OnContextInstalled()
        {
            base.OnContextInstalled();
            
            // This runs after the base call, so the state change is only announced once base
            // installation has finished.
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<UpdateGameStateSignal>().Dispatch(EGameStates.Loading);
        }
    }
}
