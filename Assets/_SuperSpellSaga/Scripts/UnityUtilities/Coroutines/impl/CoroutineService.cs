/*
 * Runs coroutines for code that is not a MonoBehaviour by hosting them on a GameObject that the
 * constructor creates and keeps across scene loads. Each call forwards to that object's
 * CoroutineHandler. Dispose destroys the host, after which the Stop methods do nothing.
 */
using System;
using System.Collections;
using Assets.GameToolBox.UnityUtilities.Coroutines.impl;
using GameUtilities.Communication.Services.api;
using GameUtilities.Coroutines.api;
using UnityEngine;
using UnityUtilities.Invocation;
using Object = UnityEngine.Object;

namespace UnityUtilities.Coroutines.impl
{
    public class CoroutineService : ICoroutineService, IService, IDisposable
    {
        private CoroutineHandler handler;

        // ------------------------------------------------------------------
        public CoroutineService()
        {
            var go = new GameObject("[CoroutineService]");
            handler = go.AddComponent<CoroutineHandler>();

            // DontDestroyOnLoad keeps the host, and so every coroutine running on it, alive
            // through scene changes.
            Object.DontDestroyOnLoad(handler.gameObject);
        }

        // ------------------------------------------------------------------
        public Coroutine StartCoroutine(IEnumerator enumerator)
        {
            return handler.StartCoroutine(enumerator);
        }

        public Coroutine StartCoroutine(ICallbackInvoke invoke)
        {
            // Starts the enumerator returned by invoke.Execute, so the invoke decides when its
            // callback runs.
            return handler.StartCoroutine(invoke.Execute());
        }

        public void StopCoroutine(IEnumerator enumerator)
        {
            if (handler != null)
            {
                handler.StopCoroutine(enumerator);
            }
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (handler != null)
            {
                handler.StopCoroutine(coroutine);
            }
        }

        public void StopAllCoroutines()
        {
            // Requires the service not to be disposed, because the handler is not null-checked
            // here.
            handler.StopAllCoroutines();
        }

        // ------------------------------------------------------------------
        public void Dispose()
        {
            if (handler != null)
            {
                Object.Destroy(handler.gameObject);
                handler = null;
            }
        }
    }
}
