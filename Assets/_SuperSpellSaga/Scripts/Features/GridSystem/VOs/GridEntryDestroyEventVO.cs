/*
 * Describes a grid entry's destruction by source, triggering player and mana type, and reports
 * itself as a Destroy event through the shared event interface.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs
{
    public class GridEntryDestroyEventVO : IGridEntryEventVO
    {
        public readonly EDestructionSources Source;
        public readonly ManaDefinition ManaType;
        public readonly SuperSpellPlayer SourcePlayer;

        public EGridEntryEventTypes EventType { get { return EGridEntryEventTypes.Destroy; } }
        /// <summary>
        /// The constant 1500 sits between move (10) and spawn (2500), so code ordering events by
        /// this value places destroys between the two.
        /// </summary>
        public ObscuredInt EventPriority { get { return 1500; } }

        public GridEntryDestroyEventVO(EDestructionSources source, SuperSpellPlayer sourcePlayer, ManaDefinition manaType)
        {
            Source = source;
            ManaType = manaType;
            SourcePlayer = sourcePlayer;
        }
    }
}
