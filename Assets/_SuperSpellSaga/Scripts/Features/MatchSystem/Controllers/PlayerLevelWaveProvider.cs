/*
 * Wraps another wave provider and passes each wave request through to it, yielding the fallback's
 * spawns unchanged and in order.
 */
using System.Collections.Generic;
using UtilityTester.CardDeckSystem.api;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Controllers
{
    public class PlayerLevelWaveProvider : ICardWaveProvider
    {
        /// <summary>
        /// The only source of spawns; every wave comes from it.
        /// </summary>
        private readonly ICardWaveProvider fallbackProvider;

        public PlayerLevelWaveProvider(ICardWaveProvider fallbackProvider, ISpellCardDeck deck, ObscuredInt seed)
        {
            this.fallbackProvider = fallbackProvider;
        }

        /// <summary>
        /// Because this is an iterator, the fallback's GetWaveCards is only called once enumeration
        /// starts, and it is called again on every enumeration. With a fallback that picks and
        /// marks waves when called, such as DeckCardWaveProvider, each enumeration therefore
        /// consumes a new wave.
        /// </summary>
        public IEnumerable<GridEntrySpawnVO> GetWaveCards(GridWaveVO waveVo)
        {
            foreach (var item in fallbackProvider.GetWaveCards(waveVo))
            {
                yield return item;
            }
        }
    }
}
