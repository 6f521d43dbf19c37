/*
 * Wraps another value provider. Both GetValue overloads forward to the configured source provider
 * and wrap the text it returns in a ColoredLocalizedText tinted with the serialized color, so any
 * provider's value can be shown in color without changing that provider.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using UnityEngine;

    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Colorize")]
    public class ColorizeValueProdiverDefinition : SpellChainValueProviderDefinition
    {
        /// <summary>
        /// Typed as the base definition, so any provider fits here, including another Colorize
        /// provider, which lets wrappers nest.
        /// </summary>
        [SerializeField] private SpellChainValueProviderDefinition sourceProvider;
        [SerializeField] private Color color;

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            return this.Colorize(this.sourceProvider.GetValue(spellChain));
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return this.Colorize(this.sourceProvider.GetValue(spellCast));
        }

        /// <summary>
        /// Both overloads share this wrapper, so the chain preview and the cast result get the same
        /// coloring.
        /// </summary>
        private ILocalizedText Colorize(ILocalizedText text)
        {
            return new ColoredLocalizedText(text, this.color);
        }
    }
}
