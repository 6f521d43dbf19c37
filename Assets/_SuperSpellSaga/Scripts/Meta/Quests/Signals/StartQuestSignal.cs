/*
 * Declares a signal carrying a quest and its heroes; MapRewardConfig binds StartQuestCommand to
 * it.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals
{
    public class StartQuestSignal : Signal<MapReward, List<Hero>> { }
}
