/*
 * Serializable inspector data for how token events are presented. A visual entry pairs a
 * VisualEffect prefab with a start event, a list of end events, a spawn delay, anchor choices and
 * a one-shot flag. An audio entry pairs an audio provider with a start event, end events, a play
 * delay and a loop flag. TokenEventConfig bundles a list of each kind. Every property returns the
 * serialized field itself, so the lists it hands out are the live ones, and changes to them alter
 * this config.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.VisualEffects;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[Serializable]
	public class TokenEventVisualizerConfig
    {
        [SerializeField] private ETokenEvents startEvent;
        /// <summary>
        /// Several end events can be listed for one start event; this class only stores them and
        /// does not interpret them.
        /// </summary>
        [SerializeField] private List<ETokenEvents> endEvents;
        [SerializeField] private bool oneShot;
        [SerializeField] private float spawnDelay;
        [SerializeField] private VisualEffect prefab;
        [SerializeField] private ETokenVisualAnchors anchor;
        [SerializeField] private EHeroAttachmentAnchors heroAnchor;
        /// <summary>
        /// Stored next to the token anchor and hero anchor; this class does not decide how they are
        /// combined.
        /// </summary>
        [SerializeField] private bool attachToAnchor;
        
        public ETokenEvents StartEvent => startEvent;
        public List<ETokenEvents> EndEvents => endEvents;
        public bool OneShot => oneShot;
        public float SpawnDelay => spawnDelay;
        public VisualEffect Prefab => prefab;
        public ETokenVisualAnchors Anchor => anchor;
        public EHeroAttachmentAnchors HeroAnchor => heroAnchor;
        public bool AttachToAnchor => attachToAnchor;
    }

	[Serializable]
	public class TokenEventAudioConfig
	{
		[SerializeField] private AAudioProvider audioProvider;
		[SerializeField] private ETokenEvents startEvent;
		/// <summary>
		/// Audio entries have the same start and end event fields as visual entries, but a loop
		/// flag in place of the one-shot flag.
		/// </summary>
		[SerializeField] private List<ETokenEvents> endEvents;
		[SerializeField] private float playDelay;
		[SerializeField] private bool loop;

		public AAudioProvider AudioProvider => audioProvider;
		public ETokenEvents StartEvent => startEvent;
		public List<ETokenEvents> EndEvents => endEvents;
		public float PlayDelay => playDelay;
		public bool Loop => loop;
	}

	[Serializable]
	public class TokenEventConfig
	{
		/// <summary>
		/// FormerlySerializedAs loads data saved under the field name "eventVisualizers" into this
		/// field, so assets saved with that name keep their visual entries.
		/// </summary>
		[SerializeField, FormerlySerializedAs("eventVisualizers")] private List<TokenEventVisualizerConfig> visuals;
		[SerializeField] private List<TokenEventAudioConfig> audio;
		
		public List<TokenEventVisualizerConfig> Visuals => visuals;
		public List<TokenEventAudioConfig> Audio => audio;
	}
}
