/*
 * Declares an empty MonoBehaviour component with no fields or methods. Unity calls message methods
 * only when a type defines them, so attaching it adds no behavior, though other code can still
 * find it by type, for example with GetComponent or FindObjectOfType.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using UnityEngine;
using UnityUtilities.UI.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.Waves;
using UnityUtilities.Resource;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Unlockables.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Costs;
using Assets._SuperSpellSaga.Scripts.Meta.Unlockables;
using Assets._SuperSpellSaga.Scripts.Debugging.View.Match.VOs;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Models;
using Packages.Syrarel.Runtime.Attributes;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match.SpellSpawner
{
	public class SpellSpawnerPanel : MonoBehaviour
	{
	}
}
