/*
 * Reloads the menu scene by dispatching a scene-load signal for Scenes.Menu with the curtain
 * shown. No backend request is involved.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities.api;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using RSG;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class ReloadMenuCheat : ICheat
    {
        public string Name { get => "Reload menu"; }
        public void Execute()
        {
            // This is the same load request that SimpleBackendWithReloadCheat dispatches after its
            // backend call succeeds. Here it runs at once, with nothing sent beforehand.
            var ctx = new LoadSceneVO(Scenes.Menu)
            {
                ShowCurtain = true
            };
            GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(ctx);
        }
    }
}
