/*
 * Repeat-count modifier asset that scales with how many copies of one token sit on the caster's
 * grid. It looks up the caster's grid through IGridModel, counts the token with GridService and
 * multiplies the count by the serialized modifier. For example, 3 tokens with modifier 2 return 6.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.DynamicRepeatCountModifier
{
    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Repeat Modifier/Token Based")]
    public class TokenBasedRepeatCounterDefinition : ADynamicRepeatCountDefinition
    {
        [SerializeField]
        private TokenDefinition token = null;

        [SerializeField]
        private ObscuredInt modifier;

        public override int GetRepeatCountModifier(SpellCastVO castVo)
        {
            var grid = GlobalContext.GetModel<IGridModel>().GetGrid(castVo.Caster);
            // Token counting is left to GridService; this class only supplies the grid and the
            // token definition.
            var tokenCount = GlobalContext.GetService<GridService>().GetTokenCount(grid, token);

            return (int)tokenCount * (int)modifier;
        }
    }
}
