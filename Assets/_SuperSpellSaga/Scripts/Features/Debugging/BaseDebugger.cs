/*
 * MonoBehaviour whose only member is a public Note string, serialized for the Inspector.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Debugging {
	public class BaseDebugger : MonoBehaviour {
		public string Note;
	}
}
