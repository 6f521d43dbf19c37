/*
 * Wave card count modifier model with a player-only lookup that passes a null spell to the base
 * three-argument GetModifier.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl
{
    public class WaveCardCountModifierModel : APlayerModifierModel<IPlayerModifier<ObscuredInt>>, IWaveCardCountModifierModel
    {
        public ObscuredInt GetModifier(SuperSpellPlayer player, ObscuredInt value) => GetModifier(player, null, value);
    }
}
