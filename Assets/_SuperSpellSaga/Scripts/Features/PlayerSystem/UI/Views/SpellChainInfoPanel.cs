/*
 * Fills a pooled set of UI rows with a spell's name, its level and those chain-info values that
 * are flagged to show while selecting. Initialize hides every row. SetData then writes the
 * matching values into the rows in order, hides the unused rows and can fire the animator's
 * "Updated" trigger. Show and Hide toggle the whole object. The two side setters flip the
 * content's horizontal pivot and keep its vertical pivot.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
    /// <summary>
    /// The panel beside a spell chain that is being built: the spell's name and level and the
    /// values of its chain info that are shown while selecting (one row per value, in order).
    /// It opens to the right of its position, or to the left at the grid's right edge.
    /// </summary>
    public class SpellChainInfoPanel : MonoBehaviour
    {
        /// <summary>
        /// The trigger name is hashed once and shared by all panels, so SetTrigger does no string
        /// lookup on each update.
        /// </summary>
        private static readonly int UpdatedTrigger = Animator.StringToHash("Updated");

        [SerializeField]
        private RectTransform content;
        [SerializeField]
        private LocalizedTextComponent spellNameTxt;
        [SerializeField]
        private LocalizedTextComponent spellLevelTxt;
        /// <summary>
        /// valueIcons and valueTexts are indexed by the same row number, so both arrays must be at
        /// least as long as valueRows.
        /// </summary>
        [SerializeField]
        private GameObject[] valueRows;
        [SerializeField]
        private Image[] valueIcons;
        [SerializeField]
        private LocalizedTextComponent[] valueTexts;
        [SerializeField]
        private Animator animator;

        public void Initialize()
        {
            foreach (GameObject row in valueRows)
            {
                row.SetActive(false);
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SetToRightSide()
        {
            // With pivot x at 0, the content's left edge sits at its position, so the panel grows
            // to the right.
            content.pivot = new Vector2(0.0f, content.pivot.y);
        }

        public void SetToLeftSide()
        {
            // With pivot x at 1, the content's right edge sits at its position, so the panel grows
            // to the left.
            content.pivot = new Vector2(1.0f, content.pivot.y);
        }

        public void SetData(ISpellCard spell, ISpellChain spellChain, bool animate)
        {
            spellNameTxt.SetText(new LocalizedText(spell.SpellDefinition.Description.Name));
            spellLevelTxt.SetText(new LocalizedText("label_spellLevel_castPanel", spell.Level));

            // row advances only for values that are shown. For example, with 3 rows and values A
            // (shown), B (hidden) and C (shown), row 0 gets A, row 1 gets C and row 2 is hidden
            // below.
            List<SpellChainInfoValue> values = spell.SpellDefinition.SpellChainInfo.Values;
            int row = 0;
            foreach (SpellChainInfoValue value in values)
            {
                // Once all rows are filled, the values left over are dropped.
                if (row >= valueRows.Length)
                {
                    break;
                }
                if (!value.ShowWhileSelecting)
                {
                    continue;
                }

                valueRows[row].SetActive(true);
                valueIcons[row].sprite = value.ValueDefinition.Icon;
                // Each value is worked out from the chain as it is now, so calling SetData again
                // after the chain changes refreshes the numbers.
                valueTexts[row].SetText(value.ValueProvider.GetValue(spellChain));
                row++;
            }

            // Rows left over from a longer earlier fill are hidden here, so a spell with fewer
            // shown values shows no stale rows.
            for (; row < valueRows.Length; row++)
            {
                valueRows[row].SetActive(false);
            }

            // animate lets the first fill go without the update animation, and a panel without an
            // animator just skips the trigger.
            if (animate && animator != null)
            {
                animator.SetTrigger(UpdatedTrigger);
            }
        }
    }
}
