/*
 * A MonoBehaviour whose two private methods carry the attribute with editor support on; each only
 * logs to the Unity console.
 */
using UnityEngine;
using Packages.Syrarel.Runtime.Attributes;

namespace Packages.Syrarel.Runtime
{
    public class ExposeToEditorTester : MonoBehaviour
    {
        [ExposeToEditor(supportsEditor: true)]
        void ShowIt()
        {
            Debug.Log("Show it!");
        }

        [ExposeToEditor(supportsEditor: true)]
        void ShowSomeBool(Gradient gradient, AnimationCurve curve, EModes mode)
        {
            Debug.Log($"Mode: {mode}");
        }

        /// <summary>
        /// Private enum that types the mode parameter above.
        /// </summary>
        enum EModes { Left, Top, Right, Bottom }
    }
}
