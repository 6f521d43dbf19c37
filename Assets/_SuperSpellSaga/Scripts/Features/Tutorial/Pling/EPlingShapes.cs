/*
 * Pling outline shapes, circle or rectangle; missing-doc warnings are silenced.
 */
#pragma warning disable 1591

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Pling
{
    public enum EPlingShapes
    {
        Circle,
        Rectangle
    }
}
