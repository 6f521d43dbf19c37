/*
 * Installs a named game context into GlobalContext when the component awakes, with subclass hooks
 * running before and after; the context is configured from GetConfigs. Unless crossScene is set, a
 * ContextUninstaller waits for this object's scene to unload, then runs OnBeforeUninstallContext
 * and uninstalls the context by name. UninstallContext does the same on demand and is also
 * reachable from the inspector's context menu.
 */
using System;
using System.Collections.Generic;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityUtilities.Extensions;

namespace UnityUtilities.Communication
{
    public abstract class GameContextComponent : MonoBehaviour
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(GameContextComponent));
        
        [SerializeField] private bool crossScene;
        [SerializeField] private string contextName;

        #region Unity Methods

        private void Awake()
        {
            OnBeforeInstallContext();
            var context = new GameUtilities.Communication.Configs.impl.GameContext(contextName);
            context.Configure(GetConfigs());
            // OnContextInstalled below runs even when InstallContext returns false; only the log
            // depends on the result.
            if (GlobalContext.InstallContext(context))
            {
                LOGGER.LogInfo("[Context] Context '{0}' installed!", contextName);
            }

            if (!crossScene)
            {
                // The scene is captured now, so the context is tied to the scene this object was
                // loaded into.
                ContextUninstaller.UninstallOnSceneUnload(contextName, gameObject.scene, OnBeforeUninstallContext);
            }
            OnContextInstalled();
        }

        #endregion

        #region Public Methods

        [ContextMenu("Uninstall context")]
        public void UninstallContext()
        {
            OnBeforeUninstallContext();
            if (GlobalContext.UninstallContext(contextName))
            {
                Debug.Log($"[Context] Context '{contextName}' uninstalled!");
            }
        }

        #endregion

        #region Subclass Callbacks

        protected virtual void OnBeforeInstallContext()
        {
        }
        
        protected virtual void OnContextInstalled()
        {
        }

        protected virtual void OnBeforeUninstallContext()
        {
        }

        /// <summary>
        /// The default yields no entries, so the context is configured with nothing unless a
        /// subclass overrides this.
        /// </summary>
        protected virtual IEnumerable<IConfigEntry> GetConfigs()
        {
            yield break;
        }

        #endregion

        #region Internal Types

        private class ContextUninstaller
        {
            private readonly string contextName;
            private readonly Scene contextScene;
            private readonly Action preUninstallCallback;

            public static void UninstallOnSceneUnload(string contextName, Scene scene, Action preUninstallCallback)
            {
                // The instance is not stored anywhere; its subscription to the static
                // sceneUnloaded event keeps it alive until it unsubscribes.
                new ContextUninstaller(contextName, scene, preUninstallCallback);
            }

            private ContextUninstaller(string contextName, Scene scene, Action preUninstallCallback)
            {
                contextScene = scene;
                this.contextName = contextName;
                this.preUninstallCallback = preUninstallCallback;
                
                SceneManager.sceneUnloaded += OnSceneUnloaded;
            }

            private void Uninstall()
            {
                // Logs before uninstalling, whether or not the context is still installed.
                LOGGER.LogInfo("[Context] Context '{0}' uninstalled!", contextName);
                preUninstallCallback.TryInvoke();
                GlobalContext.UninstallContext(contextName);
            }

            private void OnSceneUnloaded(Scene scene)
            {
                // Unloads of other scenes are ignored; the handler removes itself on the matching
                // scene, so it runs at most once.
                if (scene == contextScene)
                {
                    SceneManager.sceneUnloaded -= OnSceneUnloaded;
                    Uninstall();
                }
            }
        }

        #endregion
    }
}
