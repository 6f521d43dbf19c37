/*
 * Serializable pair of an audio provider and a Repeat flag, used to configure spell sounds.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [Serializable]
    public class SpellAudioDefinition
    {
        public bool Repeat;

        public AAudioProvider AudioProvider;
    }
}
