/*
 * Owns at most one live matchmaking intro at a time. It picks an intro prefab by match type from a
 * serialized list, falling back to the default intro, and instantiates it under its own transform.
 * It then passes the setup and cancel events through. The other public calls only forward to the
 * current instance and do nothing when there is none.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking.INtros
{
    public class MatchmakingIntroController : MonoBehaviour
    {
        [Serializable]
        private class Entry
        {
            public EMatchTypes MatchType;
            public MatchmakingIntro Intro;
        }

        [SerializeField]
        private DefaultMatchmakingIntro defaultIntro;

        [SerializeField]
        private List<Entry> intros;

        private MatchmakingIntro introInstance;

        private Action<EMatchmakingAbortedReason> cancelCallback;
        
        public void SetupDefaultIntro(EMatchTypes matchType)
        {
            DefaultMatchmakingIntroSetup setup = new DefaultMatchmakingIntroSetup(new LocalizedText("label_matchmaking_header_default"));

            SetupIntro(defaultIntro, setup);
        }
        
        public void SetupIntro(EMatchTypes matchType, IMatchmakingIntroSetup setup)
        {
            // The first entry whose match type matches wins, so later duplicates are never
            // reached. When nothing matches, the default intro is used with its default header and
            // the given setup is dropped.
            foreach (Entry entry in intros)
            {
                if (entry.MatchType == matchType)
                {
                    SetupIntro(entry.Intro, setup);
                    return;
                }
            }

            SetupDefaultIntro(matchType);
        }

        public void SetCancelable(bool isCancelable)
        {
            if (introInstance != null)
            {
                introInstance.SetCancelable(isCancelable);
            }
        }

        public void SetBotMatchAvailable(bool isAvailable)
        {
            if (introInstance != null)
            {
                introInstance.SetBotMatchAvailable(isAvailable);
            }
        }

        public void StartMatch(Action onIntroFinished)
        {
            // Uses Unity's object bool test, which is false both for null and for a destroyed
            // instance.
            if (introInstance)
            {
                introInstance.StartMatch(onIntroFinished);
            }
        }

        public void SetCancelCallback(Action<EMatchmakingAbortedReason> callback)
        {
            cancelCallback = callback;
        }

        private void SetupIntro(MatchmakingIntro introPrefab, IMatchmakingIntroSetup setup)
        {
            // Disposes and destroys the previous instance first, so its signal listeners are
            // removed before the new intro subscribes.
            DisposeIntro();

            introInstance = Instantiate(introPrefab, transform, false);
            introInstance.gameObject.SetActive(true);

            introInstance.Setup(setup);
            // Routed through OnCanceled, so the callback stored in this controller is read at
            // cancel time. SetCancelCallback therefore works whether it is called before or after
            // SetupIntro.
            introInstance.SetCancelCallback(OnCanceled);

        }

        public void DisposeIntro()
        {
            if (introInstance != null)
            {
                // Dispose runs before Destroy, so the intro drops its listeners and callbacks
                // while it still exists.
                introInstance.Dispose();
                Destroy(introInstance.gameObject);
                introInstance = null;
            }
        }

        private void OnCanceled(EMatchmakingAbortedReason reason)
        {
            cancelCallback.TryInvoke(reason);
        }
    }
}
