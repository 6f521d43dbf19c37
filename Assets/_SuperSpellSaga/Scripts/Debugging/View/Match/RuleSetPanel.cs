/*
 * On Start, wraps the player input model's current spell chain rule set in a
 * DynamicSpellChainRuleSet, dispatches it as the override, and shows one entry per rule. Every
 * entry holds that same dynamic set, so toggles made in the entries act on the set that was
 * dispatched.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Debugging.View.Match.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.SpellChainRules.RuleSets;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using UnityEngine;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match
{
	public class RuleSetPanel : ACollectionRendererComponent<SpellChainRuleVO>
	{
		[SerializeField]
		private SpellChainRuleEntry entryPrefab;

		private void Start()
		{
			// This panel builds its list only once, here in Start, from the model's rule set as it
			// is at that moment.
			DynamicSpellChainRuleSet dynamicSpellChainRuleSet = new DynamicSpellChainRuleSet(GlobalContext.GetModel<IMatchPlayerInputModel>().SpellChainRuleSet);
			GlobalContext.GetSignal<OverrideSpellChainRuleSetSignal>().Dispatch(dynamicSpellChainRuleSet);
			List<SpellChainRuleVO> list = new List<SpellChainRuleVO>();
			foreach (ISpellChainRule rule in dynamicSpellChainRuleSet.GetRules())
			{
				SpellChainRuleVO item = new SpellChainRuleVO(rule, dynamicSpellChainRuleSet);
				list.Add(item);
			}
			SetCollection(list);
		}

		protected override ARendererComponent<SpellChainRuleVO> GetRendererPrefab()
		{
			return entryPrefab;
		}
	}
}
