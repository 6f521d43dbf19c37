using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    /// <summary>
    /// Base asset for a details entry whose message depends on the spell level.
    /// </summary>
    public abstract class ASpellDetailsDefinition : ScriptableObject
    {
        #region Editor

        [SerializeField] private string header;
        
        public abstract Sprite Icon { get; }
    
        public string Header => header;

        #endregion
        
        #region Public Methods

        /// <summary>
        /// Returns the localized message of this details.
        /// </summary>
        /// <param name="spellLevel">The level to use for calculate the localization</param>
        public abstract string LocalizeMessage(int spellLevel);

        #endregion
    }
}
