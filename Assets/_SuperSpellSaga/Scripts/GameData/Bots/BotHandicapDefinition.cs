/*
 * Stores bot tuning values as serialized obscured fields; nothing here reads them, so their units
 * and effects depend on the code that consumes the asset.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions.Visitor;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.GameData.Bots
{
    [CreateAssetMenu(fileName = "BotHandicap_", menuName = "SuperSpellSaga/Bots/Handicap")]
    public class BotHandicapDefinition : ScriptableObject
    {
        public ObscuredBool DisableRubberbanding = false;

        public ObscuredInt ActionDelayTicks;
        public ObscuredInt ReactionDelayTicks;
        public ObscuredFloat ActionDelayRnd;

        public ObscuredInt ReactionTimingDelay;

        /// <summary>
        /// New assets start this value at 10; the other numbers start at 0 and the flag starts off.
        /// </summary>
        public ObscuredInt ActiveSpellCastOverlap = 10;

        public ObscuredInt GridAnalysisDelay;

        public ObscuredInt ElementSpawnDelayTicks;
    }
}
