/*
 * An empty MonoBehaviour component that declares no fields or methods of its own.
 */
using Assets._SuperSpellSaga.Scripts.Debugging.View.Match.SpellSpawner;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.Waves;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Debugging
{
	public class WaveSpawnButton : MonoBehaviour
	{
	}
}
