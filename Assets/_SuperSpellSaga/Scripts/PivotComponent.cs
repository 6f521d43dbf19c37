/*
 * Registers this object's transform in PivotDatabase under the inspector-set name as soon as the
 * object awakes.
 */
#region Using Statements

using _SuperSpellSaga.Scripts.Helpers;
using UnityEngine;

#endregion


namespace Assets._SuperSpellSaga.Scripts
{
    public class PivotComponent: MonoBehaviour
    {
        #region Fields

        [SerializeField] private string pivotName;

        #endregion


        #region Methods

        private void Awake()
        {
            PivotDatabase.UseAsPivot(this.transform, this.pivotName);
        }

        #endregion
    }
}
