/*
 * Holds an integer for an Animator parameter and writes it with SetInteger when Apply runs.
 */
using System;

namespace UnityUtilities.Animation.Parameters
{
    [Serializable]
    public class IntAnimatorParameter : AAnimatorParameter
    {
        public int Value;

        /// <summary>
        /// Returns IntAnimation parameter with changed backing fields
        /// </summary>
        public static IntAnimatorParameter Create(string parameterName, int value)
        {
            // The object initializer runs the private constructor first, so Value becomes 0 and
            // then the given value.
            return new IntAnimatorParameter{ParameterName = parameterName, Value = value};
        }

        private IntAnimatorParameter()
        {
            Value = 0;
        }
        
        protected override void Apply(UnityEngine.Animator animator)
        {
            animator.SetInteger(parameterName, Value);
        }
    }
}
