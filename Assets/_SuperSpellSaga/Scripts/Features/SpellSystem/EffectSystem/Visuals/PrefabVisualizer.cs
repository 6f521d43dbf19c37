using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals
{
    /// <summary>
    /// Shows a prefab at the effect container of each player a cast aims at (the effect proxy when
    /// it aims at nobody) and removes those instances again. Definitions hand out clones, so each
    /// effect chain keeps its own instances.
    /// </summary>
    [Serializable]
    public class PrefabVisualizer
    {
        [SerializeField]
        private GameObject prefab;

        private readonly List<GameObject> instances = new List<GameObject>();

        public PrefabVisualizer Clone()
        {
            PrefabVisualizer clone = new PrefabVisualizer();
            clone.prefab = prefab;
            return clone;
        }

        public void Instantiate(SpellCastVO castVo)
        {
            if (prefab == null)
            {
                return;
            }

            if (castVo.Targets.Count == 0)
            {
                Spawn(castVo.EffectProxy);
                return;
            }

            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                Spawn(target.Player);
            }
        }

        public void Despawn()
        {
            foreach (GameObject instance in instances)
            {
                if (instance != null)
                {
                    Object.Destroy(instance);
                }
            }
            instances.Clear();
        }

        private void Spawn(SuperSpellPlayer player)
        {
            ArenaCharacterProjector projector = GlobalContext.GetService<MatchArenaService>().ArenaProjector.GetCharacterProjector(player);
            instances.Add(Object.Instantiate(prefab, projector.EffectContainer));
        }
    }
}
