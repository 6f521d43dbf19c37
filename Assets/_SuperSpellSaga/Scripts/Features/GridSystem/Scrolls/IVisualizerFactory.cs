/*
 * Produces an IVisualizer each time CreateVisualizer is called.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    public interface IVisualizerFactory
    {
        IVisualizer CreateVisualizer();
    }
}
