/*
 * Adds nothing to the base class, so its only distinguishing trait is its type.
 * EntryModifierMap.HasModifier can test for that type.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;

    public class DisableGridEntryModifier : AGridEntryModifier
    {
        public DisableGridEntryModifier(ObscuredInt modifierId, IVisualizerFactory visualizerFactory) : base(modifierId, visualizerFactory)
        {
        }
    }
}
