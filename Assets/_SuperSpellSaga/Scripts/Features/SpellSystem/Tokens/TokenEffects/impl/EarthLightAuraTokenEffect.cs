/*
 * When the token is consumed in a cast and a consumed-token definition was given, this effect
 * waits for that same cast to finish, then spawns a token of that definition for the caster at the
 * consumed token's level. The handler is registered once on the global cast-finished signal. If a
 * different cast finishes first, the handler registers itself again, so it keeps waiting until the
 * matching cast arrives. The base modifier logic still runs in every case; the constructor passes
 * 0 as its first argument and the element modifier as its second.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffectComponents;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
    using GameUtilities.Communication.Registries.impl;
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;

    public class EarthLightAuraTokenEffect : LeveledSpellPowerModifierTokenEffect
    {
        private readonly TokenDefinition consumedTokenDefinition;

        public EarthLightAuraTokenEffect(
            ObscuredInt elementModifier, TokenDefinition consumedTokenDefinition, EEffectMetaInformation[] meta = null)
            : base(0, elementModifier, meta)
        {
            this.consumedTokenDefinition = consumedTokenDefinition;
        }

        protected override void OnTokenConsumed(SpellCastVO cast)
        {
            // Without a definition, only the base modifier applies and no listener is attached.
            if (consumedTokenDefinition != null)
            {
                // Level and caster are read now and captured in the closure, so the spawn uses the
                // values from consumption time rather than reading the token when the cast
                // finishes.
                var tokenLevel = (int)token.TokenLevel;
                var caster = cast.Caster;

                AttachListener(cast, caster, tokenLevel);
            }

            base.OnTokenConsumed(cast);
        }

        private void AttachListener(SpellCastVO cast, SuperSpellPlayer caster, int tokenLevel)
        {
            GlobalContext.GetSignal<SpellCastFinishedSignal>()
                         .AddListenerOnce(GetSpawnAction(cast, caster, tokenLevel));
        }

        private Action<SpellCastVO> GetSpawnAction(SpellCastVO cast, SuperSpellPlayer caster, int tokenLevel)
        {
            return (finishedCast) =>
                {
                    // This compares the cast objects by reference, so a different cast that
                    // happens to finish earlier never triggers the spawn.
                    if (finishedCast == cast)
                    {
                        // The spawn source is Cast with undefined coordinates, and the caster is
                        // passed as both the source and the target player.
                        var spawnToken = new SpawnTokenEffectComponent(ESpawnSources.Cast, consumedTokenDefinition, GridCoordinates.Undefined);
                        spawnToken.Execute(caster, caster, tokenLevel);
                    }
                    else
                    {
                        // The listener was added with AddListenerOnce, so without re-registering
                        // here the effect would stop waiting after the first unrelated cast
                        // finished.
                        AttachListener(cast, caster, tokenLevel);
                    }
                };
        }
    }
}
