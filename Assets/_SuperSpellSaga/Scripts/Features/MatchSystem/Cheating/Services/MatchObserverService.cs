/*
 * Collects cheating reports during a match and exposes them as a compact record. The constructor
 * wires the hit point and killed-flag observers and subscribes to the match start, finish and tick
 * signals. When an offline match starts, it starts the obscured-type cheating detector and every
 * observer; finish or Dispose stops them. Every violation is appended to recordQueue, whether it
 * comes from an observer, the detector or an outside ReportViolation call. GetHash encrypts that
 * record, and GetTrackingData lists it as type bytes. Every tick also re-encrypts each player's
 * values.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Encrypting;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Observers;
using Assets.GameToolBox.GameUtilities.Encrypting.api;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using JetBrains.Annotations;
using Galbezo.Scripts.Logger;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Services
{
    public class MatchObserverService : IService, IDisposable
    {
        static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(MatchObserverService));

        private readonly List<IMatchObserver> observers;

        /// <summary>
        /// Only ever appended to here. Entries persist across matches for as long as the service
        /// lives.
        /// </summary>
        private readonly List<MatchViolation> recordQueue;

        public ObscuredString GetHash()
        {
            // One byte per violation, in report order, so three records give a three-byte array.
            // Each type is cast to byte, so an enum value above 255 would wrap.
            var data = new byte[recordQueue.Count];
            for (var i = 0; i < recordQueue.Count; i++)
            {
                var record = recordQueue[i];
                data[i] = (byte)record.Type;
            }

            return ((IEncryptor<byte[]>)new AsgardEncryptor())
                .Encrypt(new AsgardExtractor(), data);
        }

        public ObscuredString GetTrackingData()
        {
            // Writes the same type bytes as decimal text joined by commas. For example, records
            // with type values 3 and 5 give "3,5", and an empty queue gives an empty string.
            return string.Join(
                ",", recordQueue.ConvertAll(
                    inList => ((byte)inList.Type).ToString()
                ).ToArray()
            );
        }

        [UsedImplicitly]
        public MatchObserverService()
        {
            observers = new List<IMatchObserver>();
            RegisterObserver(new MatchHitPointObserver());
            RegisterObserver(new MatchIsKilledObserver());

            GlobalContext.GetSignal<MatchStartedSignal>()
                         .AddListener(OnMatchStarted);
            GlobalContext.GetSignal<MatchFinishedSignal>()
                         .AddListener(OnMatchFinished);

            GlobalContext.GetSignal<MatchTickSignal>().AddListener(OnMatchTick);

            recordQueue = new List<MatchViolation>();
        }

        public void Dispose()
        {
            GlobalContext.GetSignal<MatchStartedSignal>()
                         .RemoveListener(OnMatchStarted);
            GlobalContext.GetSignal<MatchFinishedSignal>()
                         .RemoveListener(OnMatchFinished);

            GlobalContext.GetSignal<MatchTickSignal>().RemoveListener(OnMatchTick);

            StopObservation();
        }

        public void ReportViolation(MatchViolation violation)
        {
            OnViolationDetected(violation);
        }

        private void RegisterObserver(IMatchObserver observer)
        {
            observer.OnViolationDetected += OnObserverDetectedViolation;
            observers.Add(observer);
        }

        private void OnMatchStarted()
        {
            var gameMode = GlobalContext.GetModel<IMatchConfigurationModel>().GameMode;
            // Detection runs only for offline matches. In any other connection mode, neither the
            // detector nor the observers start.
            if (gameMode.ConnectionMode == MatchConfiguration.Helpers.EConnectionModes.Offline)
            {
                ObscuredCheatingDetector.StartDetection(OnObscuredViolationDetected);
                // These flags are set after StartDetection has created the instance. With
                // autoDispose off, StopObservation is what disposes it.
                ObscuredCheatingDetector.Instance.keepAlive = false;
                ObscuredCheatingDetector.Instance.autoDispose = false;

                foreach (var observer in observers)
                {
                    observer.Start();
                }
            }
        }

        private void OnMatchFinished(MatchResultVO result)
        {
            StopObservation();
        }

        private void StopObservation()
        {
            // Runs on both finish and Dispose, even when nothing was started. Each observer's Stop
            // returns early if it is not observing.
            ObscuredCheatingDetector.StopDetection();
            ObscuredCheatingDetector.Dispose();

            foreach (var observer in observers)
            {
                observer.Stop();
            }
        }

        private void OnObserverDetectedViolation(MatchViolation violation)
        {
            OnViolationDetected(violation);
        }

        private void OnObscuredViolationDetected()
        {
            var violation = new MatchViolation(EViolationTypes.Obscured);
            OnViolationDetected(violation);
        }

        private void OnViolationDetected(MatchViolation violation)
        {
            recordQueue.Add(violation);
        }

        private void OnMatchTick()
        {
            foreach (var player in GlobalContext.GetModel<IPlayerModel>().GetPlayers())
            {
                // Runs on every tick in any connection mode, whether or not the observers are
                // active.
                player.UpdateEncryption();
            }
        }
    }
}
