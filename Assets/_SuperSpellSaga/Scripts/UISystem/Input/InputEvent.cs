using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Input
{
    /// <summary>
    /// One press event: the press id, the input version shared by the start and the finish of one
    /// press, the phase, the screen position and the first UI object under it (null for none).
    /// </summary>
    public class InputEvent
    {
        public int Id;
        public int InputVersion;
        public EInputPhases Phase;
        public Vector2 Position;
        public GameObject Target;
    }
}
