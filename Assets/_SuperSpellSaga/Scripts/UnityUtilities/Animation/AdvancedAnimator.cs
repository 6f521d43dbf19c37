using System.Collections.Generic;
using UnityEngine;
using UnityUtilities.Animation.Parameters;

namespace UnityUtilities.Animation
{
    /// <summary>
    /// Sets parameters on the animator of its game object. Default parameters are set again each
    /// time the component is enabled, since the animator forgets its parameters when disabled.
    /// </summary>
    [RequireComponent(typeof(UnityEngine.Animator))]
    public class AdvancedAnimator : MonoBehaviour
    {
        private readonly Dictionary<string, AAnimatorParameter> defaultParameters = new Dictionary<string, AAnimatorParameter>();
        private UnityEngine.Animator animator;

        public UnityEngine.Animator Animator
        {
            get
            {
                if (animator == null)
                {
                    animator = GetComponent<UnityEngine.Animator>();
                }
                return animator;
            }
        }

        /// <summary>
        /// Replaces any default of the same parameter; applyNow sets it at once as well.
        /// </summary>
        public void SetDefaultParameter(AAnimatorParameter parameter, bool applyNow)
        {
            defaultParameters[parameter.ParameterName] = parameter;
            if (applyNow)
            {
                parameter.ApplyTo(Animator);
            }
        }

        public void SetTrigger(string name)
        {
            Animator.SetTrigger(name);
        }

        public void SetBool(string name, bool value)
        {
            Animator.SetBool(name, value);
        }

        public void SetInteger(string name, int value)
        {
            Animator.SetInteger(name, value);
        }

        public void SetFloat(string name, float value)
        {
            Animator.SetFloat(name, value);
        }

        /// <summary>
        /// Advances the animator by the given time at once.
        /// </summary>
        public void UpdateAnimator(float deltaTime)
        {
            Animator.Update(deltaTime);
        }

        private void OnEnable()
        {
            foreach (var parameter in defaultParameters.Values)
            {
                parameter.ApplyTo(Animator);
            }
        }
    }
}
