/*
 * Base MonoBehaviour for path visuals whose three hooks (start, coordinate reached and end) each
 * wait one frame; subclasses override them with their own animations.
 */
using System.Collections;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial
{
    public class GridPathAnimatorVisualizer : MonoBehaviour
    {
        public virtual IEnumerator OnStart ()
        {
            yield return null;
        }
        
        public virtual IEnumerator OnCoordinateReached ()
        {
            yield return null;
        }
        
        public virtual IEnumerator OnEnd ()
        {
            yield return null;
        }
    }
}
