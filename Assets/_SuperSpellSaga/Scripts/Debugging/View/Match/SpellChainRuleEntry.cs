/*
 * Renders one spell chain rule with its name and an enabled or disabled look, and flips that
 * rule's state in the shared dynamic rule set when the button is clicked.
 */
using Assets._SuperSpellSaga.Scripts.Debugging.View.Match.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match
{
	public class SpellChainRuleEntry : ARendererComponent<SpellChainRuleVO>
	{
		[SerializeField]
		private TextMeshProUGUI ruleNameTxt;

		[SerializeField]
		private GameObject enabledState;

		[SerializeField]
		private GameObject disabledState;

		[SerializeField]
		private Button button;

		private SpellChainRuleVO ruleVo;

		private void Awake()
		{
			// The listener is added once in Awake; a click before SetData would find ruleVo null.
			button.onClick.AddListener(OnToggleRule);
		}

		private void OnToggleRule()
		{
			bool flag = !ruleVo.RuleSet.GetRuleState(ruleVo.Rule);
			ruleVo.RuleSet.SetRuleState(ruleVo.Rule, flag);
			UpdateUI();
		}

		public override void SetData(SpellChainRuleVO data)
		{
			ruleVo = data;
			// The rule's ToString result is shown through FixedLocalizedText.
			ruleNameTxt.SetLocalizedText(new FixedLocalizedText(data.Rule.ToString()));
			UpdateUI();
		}

		/// <summary>
		/// The state is read back from the rule set, so the enabled and disabled objects always
		/// show opposite activity.
		/// </summary>
		private void UpdateUI()
		{
			bool flag = ruleVo.RuleSet.GetRuleState(ruleVo.Rule);
			enabledState.SetActive(flag);
			disabledState.SetActive(!flag);
		}
	}
}
