using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models {
    /// <summary>
    /// One player's casts: the cast being cast now and the casts waiting behind it, first in first
    /// out. A waiting cast starts once the cast before it is done and its cast turn has come.
    /// </summary>
    public class PlayerCastQueue {

        public SuperSpellPlayer Player { get; private set; }

        /// <summary>
        /// The cast being cast now, or null.
        /// </summary>
        public SpellCastVO CastingSpell { get; private set; }

        public bool IsCasting {
            get { return CastingSpell!=null; }
        }

        /// <summary>
        /// Casts still waiting; the cast being cast is not counted.
        /// </summary>
        public int SpellsInQueue {
            get { return queue.Count; }
        }

        /// <summary>
        /// Share of the casting time gone by, from 0 to 1; 0 while nothing is cast.
        /// </summary>
        public ObscuredFloat RelativeCastProgress {
            get {
                if( CastingSpell==null ) {
                    return 0f;
                }

                int duration = CastingSpell.CastDurationTicks;
                if( duration<=0 ) {
                    return 1f;
                }

                return (ObscuredFloat)System.Math.Min(1f, castTicks/(float)duration);
            }
        }

        private readonly List<SpellCastVO> queue;
        private int castTicks;

        public PlayerCastQueue( SuperSpellPlayer player ) {
            Player = player;
            queue = new List<SpellCastVO>();
        }

        public IEnumerable<SpellCastVO> GetQueue() {
            return queue;
        }

        /// <summary>
        /// The cast added last: the last waiting cast, else the one being cast, else null.
        /// </summary>
        public SpellCastVO GetLastSpellCast() {
            if( queue.Count>0 ) {
                return queue[queue.Count-1];
            }

            return CastingSpell;
        }

        public void Enqueue( SpellCastVO cast ) {
            queue.Add(cast);
        }

        /// <summary>
        /// Starts the first waiting cast if nothing is cast and its cast turn has come. Returns the
        /// started cast, or null.
        /// </summary>
        public SpellCastVO StartNextCast( int currentTurn ) {
            if( CastingSpell!=null || queue.Count==0 || queue[0].CastTurn>currentTurn ) {
                return null;
            }

            CastingSpell = queue[0];
            queue.RemoveAt(0);
            castTicks = 0;
            return CastingSpell;
        }

        /// <summary>
        /// Counts one tick of casting. Returns the cast when its casting time is over (the queue
        /// then casts nothing), else null.
        /// </summary>
        public SpellCastVO AdvanceCast() {
            if( CastingSpell==null ) {
                return null;
            }

            castTicks++;
            return FinishIfDone();
        }

        /// <summary>
        /// Ends the cast being cast when its casting time is over (a cast of no ticks ends at
        /// once). Returns the ended cast, or null.
        /// </summary>
        public SpellCastVO FinishIfDone() {
            if( CastingSpell==null || castTicks<CastingSpell.CastDurationTicks ) {
                return null;
            }

            SpellCastVO finished = CastingSpell;
            CastingSpell = null;
            castTicks = 0;
            return finished;
        }
    }
}
