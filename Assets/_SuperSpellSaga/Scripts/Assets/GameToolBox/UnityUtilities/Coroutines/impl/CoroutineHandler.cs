/*
 * Declares no members, so it offers only what MonoBehaviour has, such as StartCoroutine.
 */
using UnityEngine;

namespace Assets.GameToolBox.UnityUtilities.Coroutines.impl
{
	public class CoroutineHandler : MonoBehaviour
	{

	}
}
