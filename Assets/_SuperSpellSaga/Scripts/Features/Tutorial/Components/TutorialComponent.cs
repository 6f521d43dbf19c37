/*
 * Tags scene objects with a serialized identifier so tutorial code can look them up; the UI
 * variant also exposes its RectTransform.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Components
{
    public class TutorialComponent : MonoBehaviour
    {
        [SerializeField]
        private string identifier;
        public string Identifier => identifier;
    }

    /// <summary>
    /// RequireComponent keeps a RectTransform on the object, so the as-cast below finds one.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class UITutorialComponent : TutorialComponent
    {
        public RectTransform RectTransform
        {
            get
            {
                return transform as RectTransform;
            }
        }
    }
}
