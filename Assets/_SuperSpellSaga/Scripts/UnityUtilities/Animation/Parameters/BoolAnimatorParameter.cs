/*
 * A named bool value written to an Animator when it is applied. Instances are built only through
 * Create, because the constructor is private.
 */
using System;

namespace UnityUtilities.Animation.Parameters
{
    [Serializable]
    public class BoolAnimatorParameter : AAnimatorParameter
    {
        public bool Value;

        public static BoolAnimatorParameter Create(string parameterName, bool value)
        {
            return new BoolAnimatorParameter { ParameterName = parameterName, Value = value };
        }

        private BoolAnimatorParameter()
        {
        }

        protected override void Apply(UnityEngine.Animator animator)
        {
            // The same Value is set on every call, so applying the parameter again is harmless.
            animator.SetBool(parameterName, Value);
        }
    }
}
