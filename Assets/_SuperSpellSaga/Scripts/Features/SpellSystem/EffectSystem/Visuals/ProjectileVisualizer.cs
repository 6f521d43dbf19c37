/*
 * A serializable holder for one projectile prefab plus the projectiles it has fired. Fire
 * instantiates the prefab at the shooter's arena position and tweens it with DOTween to the
 * target's position over flyTime. DestroyProjectile destroys everything fired so far. Clone copies
 * only the prefab, so each clone starts with an empty list and keeps its own projectiles.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals
{
    /// <summary>
    /// Shows projectiles: each one starts at the shooting player and flies to its target in the
    /// given time. Definitions hand out clones, so each cast keeps its own projectiles.
    /// </summary>
    [Serializable]
    public class ProjectileVisualizer
    {
        [SerializeField]
        private GameObject projectilePrefab;

        /// <summary>
        /// Not serialized and not copied by Clone.
        /// </summary>
        private readonly List<GameObject> projectiles = new List<GameObject>();

        public ProjectileVisualizer Clone()
        {
            ProjectileVisualizer clone = new ProjectileVisualizer();
            clone.projectilePrefab = projectilePrefab;
            return clone;
        }

        public void Fire(SuperSpellPlayer shooter, SuperSpellPlayer target, float flyTime)
        {
            // With no prefab assigned, Fire spawns nothing and records nothing.
            if (projectilePrefab == null)
            {
                return;
            }

            MatchArenaService arenaService = GlobalContext.GetService<MatchArenaService>();
            GameObject projectile = Object.Instantiate(projectilePrefab, arenaService.GetPlayerPosition(shooter), Quaternion.identity);
            // Both positions are read once, when the shot is fired, so the tween heads for where
            // the target stood at that moment.
            projectile.transform.DOMove(arenaService.GetPlayerPosition(target), flyTime);
            projectiles.Add(projectile);
        }

        public void DestroyProjectile()
        {
            foreach (GameObject projectile in projectiles)
            {
                // Unity's null check is false for objects already destroyed elsewhere, and those
                // are skipped.
                if (projectile != null)
                {
                    Object.Destroy(projectile);
                }
            }
            // Cleared after destroying, so a second call does nothing.
            projectiles.Clear();
        }
    }
}
