using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views
{
    /// <summary>
    /// The hint shown on a grid cell where a cast may not start; it stays until hidden.
    /// </summary>
    public class InvalidCastStartHintWidget : MonoBehaviour
    {
        public void Show(Vector3 position)
        {
            transform.position = position;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
