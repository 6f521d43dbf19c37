/*
 * An empty component with no fields or methods; it adds no behaviour.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Debugging
{
	public class MatchShortCuts : MonoBehaviour
	{
	}
}
