/*
 * Gives UI widgets a one-time initialization and a matching teardown. Initialize runs on whichever
 * comes first, the owning dialog's Initialize or the widget's own Start. It cascades to active
 * child widgets before InitializeWidget runs.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.UISystem.Input;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.View.impl
{
    public class AWidget : MonoBehaviour
    {
        [NonSerialized]
        private EViewState state = EViewState.NotInitialized;

        private RectTransform cachedRectTransform;

        /// <summary>
        /// Null once destroyed; otherwise the transform cast is cached on first use.
        /// </summary>
        public RectTransform RectTransform
        {
            get
            {
                if (state == EViewState.Destroyed)
                {
                    return null;
                }
                return cachedRectTransform ?? (cachedRectTransform = (transform as RectTransform));
            }
        }

        /// <summary>
        /// State is set before the child loop because GetComponentsInChildren also returns this
        /// component. The guard makes that self call, and any repeat call, return immediately. All
        /// active descendant widgets are initialized before this widget's InitializeWidget.
        /// </summary>
        public void Initialize()
        {
            if (state == EViewState.NotInitialized)
            {
                state = EViewState.Initialized;
                List<AWidget> list = ListPool<AWidget>.Get();
                GetComponentsInChildren(list);
                foreach (AWidget item in list)
                {
                    item.Initialize();
                }
                ListPool<AWidget>.Pool(list);
                InitializeWidget();
            }
        }

        protected virtual void Start()
        {
            Initialize();
        }

        /// <summary>
        /// DestroyWidget runs only if InitializeWidget did.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (state == EViewState.Initialized)
            {
                state = EViewState.Destroyed;
                DestroyWidget();
                cachedRectTransform = null;
            }
        }


        protected virtual void InitializeWidget()
        {
        }

        protected virtual void DestroyWidget()
        {
        }

        private enum EViewState
        {
            NotInitialized,
            Initialized,
            Destroyed
        }
    }
}
