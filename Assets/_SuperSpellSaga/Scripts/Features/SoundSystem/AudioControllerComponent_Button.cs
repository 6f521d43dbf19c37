using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem
{
    /// <summary>
    /// Plays a sound of its audio provider whenever the button on the same object is clicked.
    /// The provider can be swapped at runtime; without one the click is silent.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class AudioControllerComponent_Button : MonoBehaviour
    {
        [SerializeField]
        private EAudioCategory category = EAudioCategory.Effect;

        public AAudioProvider AudioProviderAny;

        private Button button;

        private void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(OnClicked);
        }

        private void OnDestroy()
        {
            if (button != null)
            {
                button.onClick.RemoveListener(OnClicked);
            }
        }

        private void OnClicked()
        {
            if (AudioProviderAny == null)
            {
                return;
            }

            AAudioDefinition clip = AudioProviderAny.GetAudioClip();
            if (clip != null)
            {
                GlobalContext.GetService<AudioPlayerService>().PlaySound(clip, category, false);
            }
        }
    }
}
