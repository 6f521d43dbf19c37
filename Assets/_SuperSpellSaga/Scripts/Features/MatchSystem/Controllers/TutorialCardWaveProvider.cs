/*
 * Serves scripted tutorial waves. When a scripted wave matches the requested wave index, its
 * entries become mana, spell or token spawns at fixed columns, and any other wave is passed to the
 * fallback provider. The scripted waves are copied into a private list in the constructor, so
 * later changes to the source sequence do not reach it.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Controllers
{
    public class TutorialCardWaveProvider : ICardWaveProvider
    {
        private readonly ICardWaveProvider fallBackFillController;
        private readonly List<TutorialWaveVO> waves;

        protected int waveCount
        {
            get { return waves.Count; }
        }

        public TutorialCardWaveProvider(IEnumerable<TutorialWaveVO> waves, ICardWaveProvider fallBackFillController)
        {
            this.fallBackFillController = fallBackFillController;
            this.waves = new List<TutorialWaveVO>(waves);
        }

        public virtual IEnumerable<GridEntrySpawnVO> GetWaveCards(GridWaveVO waveVo)
        {
            // Takes the first scripted wave with this index; Find returns null when none matches.
            TutorialWaveVO wave = waves.Find(delegate (TutorialWaveVO vo) {
                return vo.WaveIndex == waveVo.WaveIndex;
            });

            if (wave != null)
            {
                List<GridEntrySpawnVO> list = new List<GridEntrySpawnVO>();

                // Scripted entries are spawned exactly as listed, with no grid-space check.
                foreach (var entry in wave)
                {
                    list.Add(CreateSpawnVo(waveVo.WaveIndex, entry, waveVo.Player));
                }

                return list;
            }

            // Unscripted waves go straight to the fallback, and its result is returned as is.
            return fallBackFillController.GetWaveCards(waveVo);
        }

        private GridEntrySpawnVO CreateSpawnVo(int waveIndex, TutorialEntrySpawnVO vo, SuperSpellPlayer player)
        {
            IGridEntryAttachment attachment = null;

            // An entry type outside these three cases leaves the attachment null.
            switch (vo.EntryType)
            {
                case TutorialEntrySpawnVO.EEntryTypes.Mana:
                    attachment = new ManaEntryAttachment(vo.Mana);
                    break;
                case TutorialEntrySpawnVO.EEntryTypes.Spell:
                    attachment = new SpellEntryAttachment(vo.Spell);
                    break;
                case TutorialEntrySpawnVO.EEntryTypes.Token:
                    attachment = new TokenEntryAttachment(player, vo.Token, 1);
                    break;
            }

            // Only the column comes from the script; CoordinateY keeps its default.
            return new GridEntrySpawnVO(
                ESpawnSources.Wave,
                waveIndex,
                player,
                player,
                attachment)
            {
                CoordinateX = vo.Column
            };
        }
    }
}
