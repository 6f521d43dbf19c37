using System.Collections.Generic;
using static Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl.ProjectileModel;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;
using SharedGameDataThings;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api
{
    /// <summary>
    /// Model for keeping track of projectiles. <br/>
    /// This model backs the projectile visualizer and contains a collection of <see cref="ProjectileModelEntry"/>s that
    /// depict each projectile effect currently in progress. To animate and position the particle systems, this model needs
    /// to know when the spell was cast, and when it hits the opponent. <br/>
    /// For reference, this model is also responsible to to set the <see cref="ProjectileModelEntry.StartTime"/>
    /// This ticket's emphasis is visuals, and therefore, does not ensure the integrity of flight times in large lag scenarios.
    /// See ticket <see cref="TicketLibrary.UI.CRG_430_adjust_projectile_speed"/>
    /// </summary>
    public interface IProjectileModel : IModel
    {
        /// <summary>
        /// Associates a projectile visual with a cast and hit time. The data supplied will be visualized by the <see cref="ProjectileVisualizer"/>.
        /// <param name="castVo">The connecting spell cast reference.</param>
        /// <param name="castTick">The cast tick the projectile is associated with in the format that <see cref="ITimeManager"/> returns it in.</param>
        /// <seealso cref="ProjectileModelEntry"/>
        /// <param name="flyTicks">The ticks it takes until that projectiles hits the opponent.</param>
        /// </summary>
        void Add( SpellCastVO castVo, ObscuredInt castTick , ObscuredInt flyTicks );

        /// <summary>
        /// Marks a connected projectile as dead. Indicating that it may be destroyed.
        /// </summary>
        /// <param name="castVo">The spell cast as associated in <see cref="Add"/>.</param>
        void Remove( SpellCastVO castVo );

        /// <summary>
        /// Returns a list of currently active projectiles, such as it can be traversed by <see cref="ProjectileVisualizer"/>.
        /// </summary>
        /// <returns>a list of projectiles that are currently in progress.</returns>
        List<ProjectileModelEntry> GetProjectiles();
    }
}
