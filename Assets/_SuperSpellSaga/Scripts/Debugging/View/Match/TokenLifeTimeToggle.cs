/*
 * An empty MonoBehaviour component. It declares no fields or Unity message methods, so attaching
 * it changes nothing at runtime.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.ServerConfiguration;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match
{
	public class TokenLifeTimeToggle : MonoBehaviour
	{
	}
}
