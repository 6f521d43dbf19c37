/*
 * Returns the same serialized power as a plain number for both a chain preview and a finished
 * cast, ignoring level, length and players.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using UnityEngine;

    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Fixed value")]
    public class FixedValueProviderDefinition : SpellChainValueProviderDefinition
    {
        [SerializeField] private int power;

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            return this.GetPower();
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return this.GetPower();
        }

        /// <summary>
        /// Shared by both overloads; each call creates a new LocalizedNumber.
        /// </summary>
        private ILocalizedText GetPower()
        {
            return new LocalizedNumber(this.power, false);
        }
    }
}
