/*
 * Visual that can be attached to a transform anchor and detached again.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    public interface IVisualizer
    {
        void AttachTo(Transform anchor);
        void Detach();
    }
}
