/*
 * Drives a PlayerCastQueue directly, with no context. Enqueue adds casts, and StartNextCast takes
 * the head once the given turn reaches its cast turn and nothing else is casting. AdvanceCast
 * spends one casting tick and returns the cast when its last tick is spent, and FinishIfDone
 * returns a cast that needs no ticks. The last fact checks what SpellCastVO.Clone carries over.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Match
{
    /// <summary>
    /// A player's cast queue: casts start in order once their cast turn has come, take their
    /// casting ticks, and only then fire.
    /// </summary>
    public class CastQueueTests
    {
        /// <summary>
        /// The caster is null, since these facts touch only the queue's timing.
        /// </summary>
        private static SpellCastVO Cast(int castTurn, int castTicks)
        {
            var card = new SimpleSpellCard(1, ScriptableObject.CreateInstance<SpellDefinition>());
            return new SpellCastVO(card, null, castTurn, castTicks, new SpellPower(10), 3);
        }

        [Fact]
        public void ACastStartsOnItsTurnAndFiresAfterItsCastingTicks()
        {
            var queue = new PlayerCastQueue(null);
            var cast = Cast(2, 2);
            queue.Enqueue(cast);

            // Turn 1 comes before the cast turn of 2, so nothing starts; on turn 2 the cast leaves
            // the queue and becomes the one casting.
            Assert.Null(queue.StartNextCast(1));
            Assert.Same(cast, queue.StartNextCast(2));
            Assert.Equal(0, queue.SpellsInQueue);

            // With 2 casting ticks, the first advance leaves progress at 1 of 2, which is 0.5, and
            // the second advance fires the cast.
            Assert.Null(queue.AdvanceCast());
            Assert.Equal(0.5f, (float)queue.RelativeCastProgress);
            Assert.Same(cast, queue.AdvanceCast());
            Assert.False(queue.IsCasting);
        }

        [Fact]
        public void TheNextCastWaitsUntilTheCurrentOneHasFired()
        {
            var queue = new PlayerCastQueue(null);
            var first = Cast(1, 1);
            var second = Cast(1, 1);
            queue.Enqueue(first);
            queue.Enqueue(second);

            Assert.Same(first, queue.StartNextCast(1));
            // The second cast's turn has come, but it waits while the first is casting, and it is
            // still the last one enqueued.
            Assert.Null(queue.StartNextCast(1));
            Assert.Same(second, queue.GetLastSpellCast());

            queue.AdvanceCast();
            Assert.Same(second, queue.StartNextCast(1));
        }

        [Fact]
        public void ACastWithoutCastingTimeFiresAtOnce()
        {
            var queue = new PlayerCastQueue(null);
            var instant = Cast(0, 0);
            queue.Enqueue(instant);

            // With zero casting ticks, the cast is done the moment it starts, and no AdvanceCast
            // is needed.
            queue.StartNextCast(0);

            Assert.Same(instant, queue.FinishIfDone());
        }

        [Fact]
        public void AClonedCastKeepsTargetsOnlyWhenAskedAndSharesSharedValues()
        {
            var cast = Cast(0, 0);
            cast.Targets.Add(new SpellCastTargetVO(cast, null));
            // A value set with the extra true reads back on both clones. The blocked damage is set
            // without it, so the clone's 9 leaves the original at 4.
            cast.SetSpellCastParameter(Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.ESpellCastParameters.WAS_EXECUTED, true, true);
            cast.SetSpellCastParameter(Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.ESpellCastParameters.BLOCKED_DAMAGE, 4);

            var withTargets = cast.Clone(true);
            var withoutTargets = cast.Clone(false);
            withoutTargets.SetSpellCastParameter(Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.ESpellCastParameters.BLOCKED_DAMAGE, 9);

            Assert.Single(withTargets.Targets);
            Assert.Empty(withoutTargets.Targets);
            Assert.True(withoutTargets.GetSpellCastParameter(Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.ESpellCastParameters.WAS_EXECUTED, false));
            Assert.Equal(4, cast.GetSpellCastParameter(Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.ESpellCastParameters.BLOCKED_DAMAGE, 0));
        }
    }
}
