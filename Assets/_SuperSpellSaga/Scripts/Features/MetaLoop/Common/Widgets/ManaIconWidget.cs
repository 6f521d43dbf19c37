using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    /// <summary>
    /// The icon of one mana type, shown or hidden; with an animator the change is animated unless
    /// it is instant.
    /// </summary>
    public class ManaIconWidget : MonoBehaviour
    {
        private static readonly int IsVisibleParameter = Animator.StringToHash("IsVisible");

        [SerializeField]
        private ManaDefinition manaType;

        [SerializeField]
        private Animator animator;

        public ManaDefinition ManaType => manaType;

        public void SetVisible(bool isVisible, bool instant)
        {
            if (animator == null || instant)
            {
                gameObject.SetActive(isVisible);
            }
            else
            {
                gameObject.SetActive(true);
            }

            if (animator != null)
            {
                animator.SetBool(IsVisibleParameter, isVisible);
            }
        }
    }
}
