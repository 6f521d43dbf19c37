/*
 * Abstract MonoBehaviour with an empty body; it declares nothing for subclasses to use.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Debugging.Views {
	public abstract class DebugToggle : MonoBehaviour
	{
		
	}
}
