using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals
{
    /// <summary>
    /// Asset with the effect shown when a shield blocks damage completely: the effect appears at
    /// the shielded player, the target of the blocked damage.
    /// </summary>
    [CreateAssetMenu(fileName = "ShieldBlockVisualizer_", menuName = "SuperSpellSaga/Spells/Visuals/Shield Block Visualizer")]
    public class ShieldBlockVisualizerDefinition : ScriptableObject
    {
        [SerializeField]
        private GameObject blockEffect;

        public void Visualize(DamageBlockVO block, SpellCastVO blockedSpellData)
        {
            if (blockEffect == null)
            {
                return;
            }

            ArenaCharacterProjector projector = GlobalContext.GetService<MatchArenaService>().ArenaProjector.GetCharacterProjector(block.DamageVo.Target);
            Object.Instantiate(blockEffect, projector.EffectContainer);
        }
    }
}
