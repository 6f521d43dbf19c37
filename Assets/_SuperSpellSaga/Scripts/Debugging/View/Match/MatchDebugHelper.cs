/*
 * Declares a debugger type that derives from BaseDebugger and adds no members, so its behavior is
 * entirely what BaseDebugger provides.
 */
using Assets._SuperSpellSaga.Scripts.Features.Debugging;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.SpellChainRules.RuleSets;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.Enums;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Settings;
using Packages.Syrarel.Runtime.Attributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match
{
	/// <summary>
	/// Any Unity messages or serialized fields come from BaseDebugger; none are declared here.
	/// </summary>
	public class MatchDebugHelper : BaseDebugger
	{
	}
}
