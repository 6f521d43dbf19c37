/*
 * Shows toast messages received via ShowToastSignal using pooled ToastWidget instances. Each toast
 * is tracked with its widget and coroutine until the widget's Show sequence completes, and then
 * the widget goes back to the pool. Showing a message already on screen cancels the running one
 * and starts it again. Disabling the component unsubscribes, returns every running widget, and
 * stops all coroutines.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Toasts.Widgets;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityUtilities.Pooling;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Controllers
{
    public class ToastController : MonoBehaviour
    {
        [SerializeField]
        private ToastWidget prefab;
        [SerializeField]
        private Transform widgetContainer;

        private ComponentPool<ToastWidget> widgetPool;
        private List<RunningToast> runningToasts;

        void Awake()
        {
            runningToasts = new List<RunningToast>();

            // Built with the prefab and 3, under widgetContainer, then filled ahead of the first
            // request.
            widgetPool = new ComponentPool<ToastWidget>(prefab, 3)
            {
                Parent = widgetContainer
            };
            widgetPool.FillPool();
        }

        private void OnEnable()
        {
            GlobalContext.GetSignal<ShowToastSignal>().AddListener(ShowToast);
        }

        private void OnDisable()
        {
            GlobalContext.GetSignal<ShowToastSignal>().RemoveListener(ShowToast);

            // Returning the widgets here matters because StopAllCoroutines below keeps
            // PerformToast from pooling them itself.
            foreach (var toast in runningToasts)
            {
                widgetPool.Pool(toast.Widget);
            }
            runningToasts.Clear();

            StopAllCoroutines();
        }

        public void ShowToast(ToastVO toastData)
        {
            // Toasts are identified by the hash of the localized text, so identical messages
            // replace each other instead of stacking.
            int toastId = toastData.Message.Localize().GetHashCode();
            int existingToastIndex = runningToasts.FindIndex(runningToast => runningToast.Id == toastId);

            if (existingToastIndex >= 0)
            {
                var existingToast = runningToasts[existingToastIndex];
                runningToasts.RemoveAt(existingToastIndex);
                // The old coroutine is stopped before its widget is pooled, so it cannot pool the
                // same widget a second time.
                StopCoroutine(existingToast.Coroutine);
                widgetPool.Pool(existingToast.Widget);
            }

            RunningToast toast = new RunningToast(toastId, toastData);
            runningToasts.Add(toast);

            toast.Widget = widgetPool.Get();
            toast.Widget.SetToast(toastData);
            // The coroutine is stored so a later duplicate or OnDisable can stop it.
            toast.Coroutine = StartCoroutine(PerformToast(toast));
        }

        private IEnumerator PerformToast(RunningToast toast)
        {
            // Forwards each step of the widget's Show enumerator so its yields run inside this
            // controller's coroutine.
            IEnumerator show = toast.Widget.Show();
            while (show.MoveNext())
            {
                yield return show.Current;
            }

            // The widget is returned to the pool once its show animation has finished.
            runningToasts.Remove(toast);
            widgetPool.Pool(toast.Widget);
        }

        /// <summary>
        /// Links a toast's identity to the widget showing it and the coroutine driving it; Widget
        /// and Coroutine are set after construction.
        /// </summary>
        private class RunningToast
        {
            public readonly int Id;
            public readonly ToastVO Toast;
            public ToastWidget Widget;
            public Coroutine Coroutine;

            public RunningToast(int id, ToastVO toast)
            {
                Id = id;
                Toast = toast;
            }
        }
    }
}
