/*
 * Test helper that shows a random sprite from the array on the image at Awake and can load the
 * SceneLoading scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common
{
    public class TestScene : MonoBehaviour
    {
        public float Delay = 3;
        
        public UnityEngine.UI.Image image;
        public Sprite[] sprites; 
        
        public void LoadOtherScene()
        {
            SceneManager.LoadScene("SceneLoading");
        }

        private void Awake()
        {
            image.sprite = sprites[Random.Range(0, sprites.Length)];
        }
    }
}
