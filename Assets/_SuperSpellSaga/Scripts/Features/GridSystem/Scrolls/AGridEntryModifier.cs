/*
 * Base class for grid entry modifiers. It stores an id and the factory that builds the modifier's
 * visuals. It also supplies empty AttachTo and DetachFrom hooks, which EntryModifierMap calls when
 * the modifier is added to or removed from an entry.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    using CodeStage.AntiCheat.ObscuredTypes;

    public abstract class AGridEntryModifier : IGridEntryModifier
    {
        /// <summary>
        /// Modifiers with the same id share one visualizer per entry in
        /// EntryModifierVisualsController, and GetModifierCount counts them together.
        /// </summary>
        public ObscuredInt ModifierId { get; private set; }
        public IVisualizerFactory VisualizerFactory { get; private set; }

        protected AGridEntryModifier(ObscuredInt modifierId, IVisualizerFactory visualizerFactory)
        {
            ModifierId = modifierId;
            VisualizerFactory = visualizerFactory;
        }

        public virtual void AttachTo(IGridEntryAttachment entry)
        {
        }

        public virtual void DetachFrom(IGridEntryAttachment entry)
        {
        }
    }
}
