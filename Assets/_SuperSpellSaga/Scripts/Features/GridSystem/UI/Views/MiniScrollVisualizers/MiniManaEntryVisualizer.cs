/*
 * Small grid-entry visuals for mana, spell and token attachments. The shared base changes only the
 * cast reaction, which stops the shaking and plays the cast animation. Each subclass adds its own
 * visual: a mana icon looked up through the global mana service, the spell's icon with the default
 * icon material, or a token card set on spawn and cleared on destroy.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using UnityEngine;
using UnityUtilities.UI.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.MiniScrollVisualizers
{
    public abstract class AMiniEntryVisualizer<T> : ScrollVisualizers.AGridEntryVisualizer<T> where T : class, IGridEntryAttachment
    {
        protected override void OnCast(MatchInputSystem.VOs.ISpellChain spellChain, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt executionTurn)
        {
            // The shaking that started when the entry joined a spell chain is stopped before the
            // cast animation plays.
            shaker.StopShaking();
            animator.Cast();
        }
    }

    public class MiniManaEntryVisualizer : AMiniEntryVisualizer<ManaEntryAttachment>
    {
        [SerializeField]
        private SpriteRenderer manaBackground;


        protected override void SetAttachment(ManaEntryAttachment attachment)
        {
            // The base call registers the spell-chain listeners before the background sprite is
            // set.
            base.SetAttachment(attachment);

            SpellSystem.Common.Definitions.ManaMatchDefinition manaVisuals = GameUtilities.Communication.Registries.impl.GlobalContext.GetService<ManaService>().GetMatchDefinition(attachment.ManaType);
            manaBackground.sprite = manaVisuals.MiniGridIcon;
        }
    }

    public class MiniSpellEntryVisualizer : AMiniEntryVisualizer<SpellEntryAttachment>
    {
        [SerializeField]
        private SpriteRenderer icon;


        private void Awake()
        {
            // The material is set once in Awake, so each later SetAttachment only swaps the
            // sprite.
            icon.material = SpriteRendererHelper.GetDefaultIconMaterial();
        }

        protected override void SetAttachment(SpellEntryAttachment attachment)
        {
            base.SetAttachment(attachment);

            icon.sprite = attachment.Spell.SpellDefinition.Visuals.Icon;
        }
    }

    public class MiniTokenEntryVisualizer : AMiniEntryVisualizer<Scrolls.impl.TokenEntryAttachment>
    {
        [SerializeField]
        private ScrollVisualizers.TokenCardVisualizer visualizer;


        protected override void OnEntrySpawn(VOs.GridEntrySpawnEventVO eventVo)
        {
            base.OnEntrySpawn(eventVo);

            // Uses the Attachment stored by the most recent SetData call.
            visualizer.SetToken(Attachment);
        }

        protected override void OnEntryDestroy(VOs.GridEntryDestroyEventVO eventVo)
        {
            base.OnEntryDestroy(eventVo);

            visualizer.ClearToken();
        }
    }
}
