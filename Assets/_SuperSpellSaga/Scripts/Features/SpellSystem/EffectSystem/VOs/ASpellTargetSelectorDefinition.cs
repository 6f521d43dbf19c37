/*
 * Base for target-selector assets that turn a serialized ScriptableObject into a runtime
 * ISpellTargetSelector. The first SelectTargets call asks the subclass's CreateTargetSelector for
 * a selector, and later calls reuse it. Every call passes the cast data and the caller's target
 * list straight through, so the created selector decides what ends up in the list.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    public abstract class ASpellTargetSelectorDefinition : ScriptableObject, ISpellTargetSelector
    {
        #region Fields

        /// <summary>
        /// Not serialized, because it is private and has no SerializeField attribute. It stays
        /// empty until the first SelectTargets call and then lives as long as the loaded asset.
        /// </summary>
        private ISpellTargetSelector selectorInstance;

        #endregion

        #region Public methods

        public void SelectTargets(SpellCastVO castData, List<SuperSpellPlayer> targetList)
        {
            if (selectorInstance == null)
            {
                selectorInstance = CreateTargetSelector();
            }

            selectorInstance.SelectTargets(castData, targetList);
        }

        #endregion

        #region Protected methods

        protected abstract ISpellTargetSelector CreateTargetSelector();

        #endregion
    }
}
