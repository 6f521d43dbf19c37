/*
 * A mutable data object describing one grid entry spawn: its source kind and source id, the owning
 * and spawning players, and an attachment.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs
{
    public class GridEntrySpawnVO
    {
        public ESpawnSources Source;
        public int SpawnSourceId;
        public SuperSpellPlayer Owner;
        public SuperSpellPlayer Spawner;
        public IGridEntryAttachment Attachment;
        /// <summary>
        /// The constructor leaves both coordinates alone, so they stay -1 unless a caller assigns
        /// them afterwards.
        /// </summary>
        public int CoordinateX = -1;
        public int CoordinateY = -1;
        /// <summary>
        /// Defaults to false, because the constructor does not set it.
        /// </summary>
        public bool EntryOverrideAllowed; 

        public GridEntrySpawnVO(ESpawnSources source, int spawnSourceId, SuperSpellPlayer owner, SuperSpellPlayer spawner, IGridEntryAttachment attachment)
        {
            SpawnSourceId = spawnSourceId;
            Source = source;
            Owner = owner;
            Spawner = spawner;
            Attachment = attachment;
        }
    }
}
