/*
 * Asset holding a header, a message and an icon, exposed through read-only properties.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [CreateAssetMenu(fileName="Details_", menuName = "SuperSpellSaga/Common/Details")]
    public class DetailsDefinition : ScriptableObject
    {
        #region Editor

        [SerializeField] private string header;
        [SerializeField] private string message;
        [SerializeField] private Sprite icon;

        public string Header => header;

        public string Message => message;

        public Sprite Icon => icon;

        #endregion
    }
}
