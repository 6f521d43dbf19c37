/*
 * Modifier on an entry attachment with an obscured id, attach and detach methods, and a factory
 * for its visualizer.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    public interface IGridEntryModifier
    {
        ObscuredInt ModifierId { get; }
        void AttachTo(IGridEntryAttachment entry);
        void DetachFrom(IGridEntryAttachment entry);
        IVisualizerFactory VisualizerFactory { get; }
    }
}
