/*
 * Resolves presentation assets for spells. It caches a SpellSequenceDefinition per
 * SpellDefinition, filled ahead of time through RegisterSequence or loaded lazily from Resources
 * on a miss. It also chooses which cast visuals a player sees, and hands out visual-effect
 * instances from PrefabPool, logging when a prefab has no pool or an empty one.
 */
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services
{

    public class SpellEffectService : IService
    {

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SpellEffectService));

        private readonly Dictionary<SpellDefinition, SpellSequenceDefinition> spellSequences;

        public SpellEffectService()
        {
            spellSequences = new Dictionary<SpellDefinition, SpellSequenceDefinition>();
        }

        public bool TryGetSequence(SpellDefinition spell, out SpellSequenceDefinition sequence)
        {
            return spellSequences.TryGetValue(spell, out sequence);
        }

        public SpellSequenceDefinition GetSequence(SpellDefinition spell)
        {
            // A miss loads from spell.SequenceAssetPath and caches the result, so the warning and
            // the load happen once per spell.
            if (!spellSequences.TryGetValue(spell, out SpellSequenceDefinition sequence))
            {
                LOGGER.LogWarning("Spell Sequence of '{0}' was not preloaded!", spell.Description.Name);

                sequence = Resources.Load<SpellSequenceDefinition>(spell.SequenceAssetPath);
                spellSequences.Add(spell, sequence);
            }

            return sequence;
        }

        public CastEffectVisualizer GetCastVisualizer(SpellDefinition spell, SuperSpellPlayer player)
        {
            SpellSequenceDefinition sequence = GetSequence(spell);

            bool isLocal = player.IsLocalPlayer;
            // Local players always get CastVisuals. Other players get NonLocalCastVisuals, unless
            // the sequence leaves it null, in which case they also fall back to CastVisuals.
            bool showLocalCast = isLocal || sequence.NonLocalCastVisuals == null;

            return showLocalCast
                ? sequence.CastVisuals
                : sequence.NonLocalCastVisuals;
        }

        public T GetVisualEffect<T>(T prefab) where T : Component
        {
            if(prefab == null)
            {
                LOGGER.LogError("Prefab is null!");
                return null;
            }

            // Goes through the GameObject overload, then reads component T from the returned
            // instance.
            return GetVisualEffect(prefab.gameObject).GetComponent<T>();
        }
        public void RegisterSequence(SpellDefinition spell, SpellSequenceDefinition sequence)
        {
            // The indexer assignment replaces any existing sequence for the spell, unlike the Add
            // in GetSequence.
            spellSequences[spell] = sequence;
        }
        public GameObject GetVisualEffect(GameObject prefab)
        {
            if(prefab == null)
            {
                LOGGER.LogError("Prefab is null!");
                return null;
            }

            // The warnings are diagnostic only; PrefabPool.Get is called whether or not a pooled
            // instance was waiting.
            if(PrefabPool.GetPooledInstanceCount(prefab) == 0)
            {
                if(PrefabPool.HasPool(prefab))
                {
                    LOGGER.LogWarning("Pool for '{0}' available but empty!", prefab.name);
                }
                else
                {
                    LOGGER.LogWarning("No pool available for '{0}'!", prefab.name);
                }
            }

            return PrefabPool.Get(prefab);
        }
    }
}
