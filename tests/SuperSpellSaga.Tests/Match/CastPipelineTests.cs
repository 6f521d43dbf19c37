/*
 * Runs casts through the match's cast commands the way match ticks do. The fact installs a
 * GlobalContext holding a MatchStateModel and queues two casts of one caster with
 * AddSpellToCastQueueCommand. It then calls UpdateCastQueueCommand once per tick and records each
 * cast that ActivateSpellSignal reports. Both commands share one MatchCastModel, which holds the
 * queue and the cast in progress from tick to tick. The collection attribute keeps this fact from
 * running at the same time as other facts in the GlobalContext collection.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Commands;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Configs.impl;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Match
{
    /// <summary>
    /// Casts going through the match's cast queue on match ticks: queued, started on their turn,
    /// and fired once their casting ticks have passed.
    /// </summary>
    [Collection("GlobalContext")]
    public class CastPipelineTests
    {
        /// <summary>
        /// Makes a MatchStateModel available under IMatchStateModel for as long as the test's
        /// context is installed.
        /// </summary>
        private class StateConfig : IConfigEntry
        {
            public readonly MatchStateModel State = new MatchStateModel();

            public void Bind(IBinder binder)
            {
                binder.BindModel<IMatchStateModel>(State);
            }
        }

        [Fact]
        public void AQueuedCastFiresAfterItsCastingTicksInQueueOrder()
        {
            var config = new StateConfig();
            GlobalContext.InstallContext(new GameContext("Test.CastPipeline", config));
            var castModel = new MatchCastModel();
            var fired = new List<SpellCastVO>();
            // The delegate is kept in a variable so that the finally block can remove this same
            // listener; otherwise it would stay on the signal for later tests.
            System.Action<SpellCastVO> onFired = fired.Add;
            GlobalContext.GetSignal<ActivateSpellSignal>().AddListener(onFired);
            try
            {
                var caster = new SuperSpellPlayer(new SuperSpellPlayer.Config
                {
                    Participant = new PlayerMatchParticipant(1, 0, false, new BotPlayerProfile()),
                    HitPoints = 100,
                    MaxHitPoints = 100
                });
                var spell = ScriptableObject.CreateInstance<SpellDefinition>();
                // Both casts have cast turn 0: the first takes 2 casting ticks and the second
                // takes 1.
                var first = new SpellCastVO(new SimpleSpellCard(1, spell), caster, 0, 2, new SpellPower(5), 3);
                var second = new SpellCastVO(new SimpleSpellCard(1, spell), caster, 0, 1, new SpellPower(5), 3);
                var add = new AddSpellToCastQueueCommand(castModel);
                var tick = new UpdateCastQueueCommand(castModel);

                add.Execute(first);
                add.Execute(second);
                Assert.Equal(2, castModel.GetQueuedSpellCount(caster));

                // Tick 1 starts the first cast and tick 2 spends one of its two casting ticks.
                // Tick 3 spends the second tick, fires the cast and at once starts the second
                // cast, which tick 4 fires after its single tick.
                tick.Execute();
                Assert.Same(first, castModel.GetCastingSpell(caster));
                tick.Execute();
                Assert.Empty(fired);
                tick.Execute();

                Assert.Equal(new[] { first }, fired);
                Assert.Same(second, castModel.GetCastingSpell(caster));
                tick.Execute();
                Assert.Equal(new[] { first, second }, fired);
                Assert.False(castModel.IsCastingSpell(caster));
            }
            finally
            {
                GlobalContext.GetSignal<ActivateSpellSignal>().RemoveListener(onFired);
                GlobalContext.UninstallContext("Test.CastPipeline");
            }
        }
    }
}
