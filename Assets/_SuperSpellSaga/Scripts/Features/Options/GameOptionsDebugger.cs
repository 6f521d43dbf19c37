/*
 * Inspector tool for options: Load reads the JSON stored in PlayerPrefs under playerPrefsKey into
 * a visible GameOptions field, and Set writes key and value through GameOptionsService and then
 * reloads to show the result.
 */
using Assets._SuperSpellSaga.Scripts.Features.Options.Data;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Options
{
    public class GameOptionsDebugger : MonoBehaviour
    {
        [SerializeField]
        private GameOptions gameOptions;

        [SerializeField]
        private string playerPrefsKey = "gameOptions";

        [Header("Set option")]
        [SerializeField]
        private string key;
        [SerializeField]
        private string value;

        [ExposeToEditor("Load", true, false, null)]
        private void Load()
        {
            var jsonString = PlayerPrefs.GetString(playerPrefsKey);
            gameOptions = JsonUtility.FromJson<GameOptions>(jsonString);
        }

        [ExposeToEditor("Set", true, false, null)]
        private void SetOption()
        {
            GlobalContext.GetService<GameOptionsService>().SetOption(key, value);
            // The reload reads PlayerPrefs directly, so it shows the write only when the service
            // stores under this same key there.
            Load();
        }
    }
}
