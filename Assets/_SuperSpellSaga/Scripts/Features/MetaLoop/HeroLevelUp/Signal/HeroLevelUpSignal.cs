/*
 * Signal type carrying a Hero as payload.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroLevelUp.Signal
{
    public class HeroLevelUpSignal : Signal<Hero> { }
}
