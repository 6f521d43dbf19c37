/*
 * Spell entry visualizer that fills the spell card from the attachment's SpellDefinition. When the
 * spell's category has an entry visualizer, it takes one from PrefabPool and shows it as a
 * category effect. Categories marked OnlyForFirstSpawn appear only while the spell is not yet in
 * the visualization model's SpawnedSpells. The category visualizer returns to the pool when the
 * entry is destroyed.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers
{
    public class SpellEntryVisualizer : LocalGridEntryVisualizer<SpellEntryAttachment>
    {
        #region Inspector Variables

        [SerializeField]
        private SpellCardVisualizer visualizer;

        #endregion

        #region Private Variables

        private SpellCategoryVisualizer categoryVisualizer;

        #endregion

        #region On Set

        protected override void OnEntryDestroy(GridEntryDestroyEventVO eventVo)
        {
            base.OnEntryDestroy(eventVo);

            // Set to null after pooling, so a second destroy event does not pool the same instance
            // twice.
            if (categoryVisualizer != null)
            {
                PrefabPool.Pool(categoryVisualizer);
                categoryVisualizer = null;
            }
        }

        #endregion

        #region Set

        protected override void SetAttachment(SpellEntryAttachment attachment)
        {
            base.SetAttachment(attachment);

            visualizer.SetSpell(attachment.Spell.SpellDefinition, null);
            SetupCategory(attachment.Spell.SpellDefinition);
        }

        private void SetupCategory(SpellDefinition spell)
        {
            // Shown when the category has a visualizer and it is either not first-spawn-only or
            // this spell is not yet recorded; a first-spawn-only category therefore shows for the
            // spell's first entry but not later ones.
            if (spell.Category.EntryVisualizer != null &&
                (!spell.Category.EntryVisualizer.OnlyForFirstSpawn || !visualizationModel.SpawnedSpells.Contains(spell)))
            {
                // Recorded here, so later spawns of the same spell find it in SpawnedSpells.
                visualizationModel.SpawnedSpells.Add(spell);
                categoryVisualizer = PrefabPool.Get(spell.Category.EntryVisualizer);
                categoryVisualizer.SetAttachment(Attachment);
                visualizer.ShowCategoryEffect(categoryVisualizer.transform);
            }
        }

        #endregion
    }
}
