/*
 * Holds free-form inspector text in a text area of one to twelve lines; SetNote replaces it.
 */
using UnityEngine;

namespace _SuperSpellSaga.Scripts.Helpers
{
    public class NoteComponent : MonoBehaviour
    {
        [SerializeField]
        [TextArea(1, 12)]
        private string note
            = "NOTE: This component gets deleted during build post-process.\n" +
              "It is available only in the editor.";

        public void SetNote(string text)
        {
            note = text;
        }
    }
}
