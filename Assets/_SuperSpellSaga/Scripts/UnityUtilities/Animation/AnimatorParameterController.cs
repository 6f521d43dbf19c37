/*
 * Passes calls, such as UnityEvent hooks, on to the Animator on the same GameObject. Some methods
 * take the parameter name on each call. SetBool, SetInteger and SetFloat instead use the stored
 * parameterName, which SetParameterName can replace beforehand.
 */
using UnityEngine;

namespace UnityUtilities.Animation
{
    [RequireComponent(typeof(Animator))]
    public class AnimatorParameterController : MonoBehaviour
    {
        [SerializeField]
        private string parameterName;

        /// <summary>
        /// Cached in Awake, so every setter depends on Awake having run first.
        /// </summary>
        private Animator animator;
        
        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        public void EnableBool(string parameter)
        {
            animator.SetBool(parameter, true);
        }
        
        public void DisableBool(string parameter)
        {
            animator.SetBool(parameter, false);
        }
        
        public void SetParameterName(string parameter)
        {
            parameterName = parameter;
        }

        /// <summary>
        /// Writes to the last name set, whether from the Inspector or SetParameterName.
        /// </summary>
        public void SetBool(bool isTrue)
        {
            animator.SetBool(parameterName, isTrue);
        }

        public void SetInteger(int number)
        {
            animator.SetInteger(parameterName, number);
        }

        public void SetFloat(float number)
        {
            animator.SetFloat(parameterName, number);
        }

        public void SetTrigger(string trigger)
        {
            animator.SetTrigger(trigger);
        }

        public void ResetTrigger(string trigger)
        {
            animator.ResetTrigger(trigger);
        }
    }
}
