/*
 * A deck card that also carries a spell definition and a level; IEquatable means implementers
 * supply Equals against other spell cards.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UtilityTester.CardDeckSystem.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api
{
    public interface ISpellCard : ICard, IEquatable<ISpellCard>
    {
        SpellDefinition SpellDefinition { get; }
        ObscuredInt Level { get; }
    }
}
