/*
 * Keeps an ordered list of in-flight projectiles, each with its cast, the tick it was cast on and
 * its number of fly ticks. Add appends an entry, Remove drops entries by cast reference, and
 * callers read the live list.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl
{
    public class ProjectileModel : IProjectileModel
    {
        public class ProjectileModelEntry
        {
            public SpellCastVO cast;
            public ObscuredInt castTick;
            public ObscuredInt flyTicks;

            public ProjectileModelEntry(SpellCastVO cast, ObscuredInt castTick, ObscuredInt flyTicks)
            {
                this.castTick = castTick;
                this.cast = cast;
                this.flyTicks = flyTicks;
            }
        }

        private readonly List<ProjectileModelEntry> projectiles = new List<ProjectileModelEntry>();

        public void Add(SpellCastVO castVo, ObscuredInt castTick, ObscuredInt flyTicks) => projectiles.Add(new ProjectileModelEntry(castVo, castTick, flyTicks));

        public void Remove(SpellCastVO castVo)
        {
            // Walks backwards so RemoveAt does not shift entries not yet checked; every entry
            // holding this cast goes, not just the first.
            for (int i = projectiles.Count; i-- > 0;)
            {
                ProjectileModelEntry entry = projectiles[i];

                if (entry.cast == castVo)
                {
                    projectiles.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Hands out the internal list itself, so caller changes alter the model.
        /// </summary>
        public List<ProjectileModelEntry> GetProjectiles() => projectiles;
    }
}
