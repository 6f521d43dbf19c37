namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
    using UnityEngine;

    /// <summary>
    /// Holds no state or behaviour of its own.
    /// </summary>
    public class TooltipComponent : MonoBehaviour
    {
    }
}
