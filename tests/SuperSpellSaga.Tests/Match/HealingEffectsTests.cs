/*
 * Runs two hitpoint effects against SuperSpellPlayer targets and checks the hitpoints they leave.
 * xUnit builds a new instance for each fact, so every fact installs its own context holding a
 * HealEffectModifierModel in the constructor and removes it in Dispose. Run builds a cast on the
 * given targets, executes the effect and returns the result the effect reports through its
 * finished signal.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Configs.impl;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Match
{
    /// <summary>
    /// Spell effects that restore hitpoints: a share of the lost hitpoints up to a cap, and setting
    /// hitpoints to a share of the maximum with a limited change.
    /// </summary>
    [Collection("GlobalContext")]
    public class HealingEffectsTests : System.IDisposable
    {
        private const string CONTEXT = "Test.HealingEffects";

        private class HealConfig : IConfigEntry
        {
            public void Bind(IBinder binder)
            {
                binder.BindModel<IHealEffectModifierModel>(new HealEffectModifierModel());
            }
        }

        public HealingEffectsTests()
        {
            GlobalContext.InstallContext(new GameContext(CONTEXT, new HealConfig()));
        }

        public void Dispose()
        {
            GlobalContext.UninstallContext(CONTEXT);
        }

        /// <summary>
        /// Every player has 100 maximum hitpoints, which keeps shares of the maximum and of lost
        /// hitpoints easy to trace.
        /// </summary>
        private static SuperSpellPlayer Player(int hitpoints)
        {
            return new SuperSpellPlayer(new SuperSpellPlayer.Config
            {
                Participant = new PlayerMatchParticipant(1, 0, false, new BotPlayerProfile()),
                HitPoints = hitpoints,
                MaxHitPoints = 100
            });
        }

        private static ISpellEffectResult Run(ISpellEffect effect, params SuperSpellPlayer[] targets)
        {
            var spell = ScriptableObject.CreateInstance<SpellDefinition>();
            // The first target is also the caster, so targets must not be empty, or the indexing
            // throws.
            var cast = new SpellCastVO(new SimpleSpellCard(1, spell), targets[0], 0, 0, new SpellPower(10), 3);
            foreach (SuperSpellPlayer target in targets)
            {
                cast.Targets.Add(new SpellCastTargetVO(cast, target));
            }

            ISpellEffectResult result = null;
            // The listener is registered before Execute, so a result signalled during Execute is
            // caught; if none has arrived by the time Execute returns, Run returns null.
            effect.ExecutionFinishedSignal.AddListenerOnce(r => result = r);
            effect.Execute(cast);
            return result;
        }

        [Fact]
        public void HealingLostEnergyRestoresAShareOfTheLostHitpointsUpToTheCap()
        {
            var wounded = Player(40);
            var scratched = Player(90);

            // As the numbers show, the first argument caps the heal and the second is a
            // percentage. At 40 hitpoints, 60 are lost and half of that is 30, under the cap of
            // 350, giving 70. At 90, 10 are lost and half is 5, capped at 3, giving 93.
            Run(new HealLostEnergySpellEffect(350, 50), wounded);
            var capped = Run(new HealLostEnergySpellEffect(3, 50), scratched);

            Assert.Equal(70, (int)wounded.Hitpoints);
            Assert.Equal(93, (int)scratched.Hitpoints);
            Assert.True(capped.WasSuccessfull);
        }

        [Fact]
        public void SettingHitpointsMovesThemTowardsTheShareOfTheMaximumByAtMostMaxDelta()
        {
            var healthy = Player(100);
            var dying = Player(20);

            // 50 percent of 100 is 50, and the drop of 50 is limited to 20, giving 80. With a last
            // argument of 0, the full rise from 20 to 100 goes through, and a second run at 100
            // changes nothing and reports no success.
            Run(new SetHitpointsSpellEffect(false, 50, 0, 20), healthy);
            Run(new SetHitpointsSpellEffect(false, 100, 0, 0), dying);
            var unchanged = Run(new SetHitpointsSpellEffect(false, 100, 0, 0), dying);

            Assert.Equal(80, (int)healthy.Hitpoints);
            Assert.Equal(100, (int)dying.Hitpoints);
            Assert.False(unchanged.WasSuccessfull);
        }
    }
}
