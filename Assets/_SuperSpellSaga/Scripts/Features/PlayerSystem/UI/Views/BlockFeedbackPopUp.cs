/*
 * Popup view for block feedback. Its text color can be set, and it plays through an animator
 * trigger.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
    public class BlockFeedbackPopUp : MonoBehaviour
    {
        #region Nested Types

        private static class AnimatorParameters
        {
            /// <summary>
            /// The trigger name is hashed once and shared by all instances.
            /// </summary>
            public static readonly int ShowTrigger = Animator.StringToHash("Show");
        }

        #endregion

        #region Fields

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private TextMeshProUGUI txt;

        #endregion

        #region Unity
        private void Awake()
        {
            // Steps the animator forward by a negligible time so its initial state is applied on
            // Awake, before Show is first called.
            animator.Update(Mathf.Epsilon);
        }
        #endregion

        #region Methods

        public void Show()
        {
            animator.SetTrigger(AnimatorParameters.ShowTrigger);
        }

        public void SetTextColor(Color textColor)
        {
            txt.color = textColor;
        }
        #endregion
    }
}
