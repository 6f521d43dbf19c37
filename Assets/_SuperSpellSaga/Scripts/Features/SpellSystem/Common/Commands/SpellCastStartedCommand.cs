/*
 * Command that fires the OnCastStart effect trigger on the cast's spell entity and passes the same
 * cast value along to whatever that trigger runs.
 */
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands
{
    public class SpellCastStartedCommand : GameUtilities.Communication.Commands.api.ICommand<SpellCastVO>
    {
        #region IMPLEMENT ICommand<SpellCastVO>

        public void Execute(SpellCastVO castVo)
        {
            castVo.SpellEntity.FireTrigger(ESpellEffectTriggers.OnCastStart, castVo);
        }

        #endregion
    }
}
