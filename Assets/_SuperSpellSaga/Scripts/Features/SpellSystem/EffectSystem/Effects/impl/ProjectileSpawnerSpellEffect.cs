/*
 * Fires one projectile visual per target, records the cast in the projectile model, and after
 * flyTicks match ticks runs a clone of TargetReachedEffect for each target. Each clone gets its
 * own cast copy holding that target. This effect finishes once runningSpellEffectCount shows that
 * every clone has reported back.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl
{
    public class ProjectileSpawnerSpellEffect : ASpellEffect
    {
        public ISpellEffect TargetReachedEffect { get; set; }

        /// <summary>
        /// Reads the stored cast, so it has meaning only after Execute; it is true while the cast
        /// has at least one target.
        /// </summary>
        public bool IsAlive { get { return ( this.castVo.Targets.Count > 0 ); } }



        private readonly ObscuredInt flyTicks;
        protected readonly ProjectileVisualizer visualizer = null;
        
        private SpellCastVO castVo = null;
        private int runningSpellEffectCount = 0;
        

        public ProjectileSpawnerSpellEffect(ObscuredInt flyTicks, ProjectileVisualizer visualizer, ISpellEffect targetReachedEffect)
        {
            this.flyTicks = flyTicks;
            this.visualizer = visualizer;
            this.TargetReachedEffect = targetReachedEffect;
        }
        
        public override void Execute( SpellCastVO castVo )
        {
            this.castVo = castVo;
            // The same flyTicks value sets both the visual delay passed to Fire and the tick delay
            // below, so both refer to the same future tick.
            float delay = (float)GlobalContext.GetService<MatchTickService>().GetTimeTilFutureTick((int)this.flyTicks);
            
            //Fire all projectiles
            foreach( SpellCastTargetVO target in castVo.Targets )
            {
                this.visualizer.Fire( this.castVo.EffectProxy, target.Player, delay );
            }

            //Register Data
            GlobalContext.GetModel<IProjectileModel>().Add( castVo, GlobalContext.GetModel<IMatchStateModel>().CurrentTick, flyTicks );

            //Set delay til projectiles arrive
            GlobalContext.GetService<MatchTickService>().DelayCall( (int)this.flyTicks, this.OnDestinationReached );
        }

        private void OnDestinationReached()
        {
            // Set before any child starts, because a child that finishes inside its own Execute
            // already decrements the count during this loop.
            this.runningSpellEffectCount = this.castVo.Targets.Count;
            GlobalContext.GetModel<IProjectileModel>().Remove(this.castVo);

            // With no targets no effect runs, so OnProjectileEffectFinished is never called and
            // this effect finishes directly once the projectiles are removed.
            foreach( SpellCastTargetVO target in this.castVo.Targets )
            {
                ISpellEffect targetEffect = this.TargetReachedEffect.Clone();
                // Each target runs on its own cast copy, with that target added and EffectProxy
                // pointing at the target's player.
                SpellCastVO effectCastVo = this.castVo.Clone( clone: false );
                effectCastVo.Targets.Add( target );
                effectCastVo.EffectProxy = target.Player;
                targetEffect.ExecutionFinishedSignal.AddListenerOnce( OnProjectileEffectFinished );

                targetEffect.Execute( effectCastVo );

            }

            // Runs after all children have started; if every child finished synchronously,
            // FinishExecution has already fired by this point.
            this.visualizer.DestroyProjectile();

            if ( this.castVo.Targets.Count == 0 )
            {
                FinishExecution( DefaultSpellEffectResult.Success );
            }
        }

        public override ISpellEffect Clone()
        {
            return new ProjectileSpawnerSpellEffect( flyTicks, visualizer.Clone(), TargetReachedEffect.Clone() );
        }
        
        /// <summary>
        /// Counts down once per finished child. With 3 targets, the third report brings the count
        /// to 0 and finishes this effect. Child results are not passed on; the finish is always
        /// Success.
        /// </summary>
        private void OnProjectileEffectFinished( ISpellEffectResult spellEffectResult )
        {
            this.runningSpellEffectCount--;
            if ( this.runningSpellEffectCount <= 0 )
            {
                FinishExecution( DefaultSpellEffectResult.Success );
            }
        }
    }
}
