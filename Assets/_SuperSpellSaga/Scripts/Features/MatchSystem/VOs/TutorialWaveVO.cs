/*
 * A Unity-serializable tutorial wave that holds a wave index and a list of spawn entries, both
 * filled from serialized data. The wave exposes them read-only, and a foreach over the wave walks
 * its spawn entries.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameUtilities.Communication.Databases.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs
{
    [Serializable]
    public class TutorialWaveVO : IEnumerable<TutorialEntrySpawnVO>
    {
        [SerializeField]
        private int waveIndex;
        [SerializeField]
        private List<TutorialEntrySpawnVO> spawnVos;

        public int WaveIndex => waveIndex;

        public IEnumerable<TutorialEntrySpawnVO> GetSpawnVos()
        {
            // Returns the serialized list itself, typed as an IEnumerable.
            return spawnVos;
        }

        public IEnumerator<TutorialEntrySpawnVO> GetEnumerator()
        {
            return spawnVos.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both walk the same list.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
