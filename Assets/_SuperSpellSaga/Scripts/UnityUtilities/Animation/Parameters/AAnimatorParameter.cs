using System;
using UnityEngine;

namespace UnityUtilities.Animation.Parameters
{
    /// <summary>
    /// A named animator parameter with a value to set.
    /// </summary>
    [Serializable]
    public abstract class AAnimatorParameter
    {
        [SerializeField] protected string parameterName;

        public string ParameterName
        {
            get { return parameterName; }
            set { parameterName = value; }
        }

        /// <summary>
        /// Sets the parameter on the animator.
        /// </summary>
        public void ApplyTo(UnityEngine.Animator animator)
        {
            Apply(animator);
        }

        protected abstract void Apply(UnityEngine.Animator animator);
    }
}
