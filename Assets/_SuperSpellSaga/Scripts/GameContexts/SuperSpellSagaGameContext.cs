/*
 * Turns Unity's per-frame and application lifecycle callbacks into signals dispatched through the
 * global context. Before this context installs, it installs the serialized core context, unless a
 * context with that name is already present. Start caches the update signal, and each Update sends
 * it the frame's delta time. Update relies on Start having run first, which Unity ensures before
 * the first frame. Focus, pause and quit look up their signals on every call and forward Unity's
 * flag.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityUtilities.Communication;
using Registries = GameUtilities.Communication.Registries;

namespace Assets._SuperSpellSaga.Scripts.GameContexts
{
    public class SuperSpellSagaGameContext : GameContextComponent
    {
        #region Logger
        static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SuperSpellSagaGameContext));
        #endregion

        [SerializeField] private GameContextDefinition coreContext;

        UnityUpdateSignal unityUpdateSignal;        

        protected override void OnBeforeInstallContext()
        {
            EnsureCoreContext();
        }

        void EnsureCoreContext()
        {
            // Checking by context name means that a second game context, or a reloaded scene, does
            // not install the core context a second time.
            if (!Registries.impl.GlobalContext.IsContextInstalled(coreContext.ContextName))
            {
                Registries.impl.GlobalContext.InstallContext(coreContext.CreateContext());
                Debug.Log("[Context] Core context installed!");
            }
        }

        protected virtual void Start()
        {                        
            // Caches the signal once, so Update avoids a registry lookup on every frame.
            unityUpdateSignal = Registries.impl.GlobalContext.GetSignal<UnityUpdateSignal>();
        }

        void Update()
        {
            unityUpdateSignal.Dispatch(Time.deltaTime);
        }

        private void OnApplicationFocus(bool focus)
        {
            LOGGER.LogInfo("OnApplicationFocus -> Focus = "+focus);

            Registries.impl.GlobalContext.GetSignal<ApplicationFocusChangedSignal>().Dispatch(focus);
        }

        private void OnApplicationPause(bool isPaused)
        {
            LOGGER.LogInfo("OnApplicationPause -> isPaused = " + isPaused);

            Registries.impl.GlobalContext.GetSignal<ApplicationPauseChangedSignal>().Dispatch(isPaused);
        }

        private void OnApplicationQuit()
        {
            Registries.impl.GlobalContext.GetSignal<ApplicationQuitSignal>().Dispatch();
        }
    }
}
