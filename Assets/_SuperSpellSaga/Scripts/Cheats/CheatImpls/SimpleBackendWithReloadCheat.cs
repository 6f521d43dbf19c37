/*
 * Sends a parameterless backend cheat and, once it succeeds, reloads the menu scene behind a
 * curtain.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Ages.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Ages.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class SimpleBackendWithReloadCheat : SimpleBackendCheat
    {
        /// <summary>
        /// No extra arguments are passed, so the base stores an empty parameter array and the cheat
        /// always goes out without parameters.
        /// </summary>
        public SimpleBackendWithReloadCheat(string name, string cheatCode) : base(name, cheatCode)
        {
        }

        protected override void OnRequestFinished()
        {
            // Calling base first means any FinishCallback runs before the scene load is
            // dispatched.
            base.OnRequestFinished();

            var ctx = new LoadSceneVO(Scenes.Menu)
            {
                ShowCurtain = true
            };
            GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(ctx);
        }
    }
}
