/*
 * Pauses the Unity editor's play mode, either on demand through ForceBreak or when the configured
 * key is pressed.
 */
#region Using Statements

using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

#endregion


namespace Assets._SuperSpellSaga.Scripts
{
    public class DebugBreak : MonoBehaviour
    {
        #region Fields

        [SerializeField] private KeyCode keyCode;

        #endregion


        #region Methods

        [ExposeToEditor("Force break")]
        public void ForceBreak()
        {
            Debug.Break();
        }

        /// <summary>
        /// Checked every frame; GetKeyDown is true only in the frame the key goes down, so holding
        /// the key pauses once.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(this.keyCode))
            {
                Debug.Break();
            }
        }

        #endregion
    }
}
