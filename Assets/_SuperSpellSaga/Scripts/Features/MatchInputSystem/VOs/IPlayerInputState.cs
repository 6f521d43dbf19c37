/*
 * Per-player input state: its owner, whether a spell is being built, the current chain, a preview
 * chain per action chain id, and which entries are consumed.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs
{
    public interface IPlayerInputState
    {
        SuperSpellPlayer Owner { get; }

        ObscuredBool IsBuildingSpell { get; }

        SpellChain CurrentSpellChain { get; set; }

        SpellChain GetPreviewSpellChain(int actionChainId);

        bool HasEntryBeenConsumed(IGridEntry entry);
    }
}
