/*
 * Asset holding the game version and build number as plain strings set in the inspector.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Definitions
{
    [CreateAssetMenu(fileName = "GameDataDefinition", menuName = "SuperSpellSaga/Game Data Definition")]
    public class GameDataDefinition : ScriptableObject
    {
        public string GameVersion;
        public string BuildNumber;
    }
}
