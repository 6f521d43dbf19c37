/*
 * Shows or hides a character effect by toggling the MeshRenderer on the same GameObject, and does
 * nothing when no MeshRenderer is attached.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Components
{
    public class MeshRendererCharacterEffect : MonoBehaviour, ICharacterEffect
    {
        public void SetEnabled(bool enabled)
        {
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            if (meshRenderer)
            {
                meshRenderer.enabled = enabled;
            }
        }
    }
}
