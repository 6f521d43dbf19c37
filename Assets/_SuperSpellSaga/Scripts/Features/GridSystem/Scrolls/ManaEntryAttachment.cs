/*
 * Grid entry attachment for plain mana. It reports the Mana type, starts with only a
 * DefaultSpellPowerModifier, and answers no to every effect meta query.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
	using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;

	public class ManaEntryAttachment : AGridEntryAttachment
    {
        public override EAttachmentTypes Type { get { return EAttachmentTypes.Mana; } }

        public ManaEntryAttachment(ManaDefinition manaType)
            : base(manaType)
        {
            SpellPowerModifiers.Add(new DefaultSpellPowerModifier());
        }

        /// <summary>
        /// Always false, unlike SpellEntryAttachment, which asks its spell definition.
        /// </summary>
        public override bool HasMetaInformation(EEffectMetaInformation meta)
        {
            return false;
        }

        /// <summary>
        /// Reads ManaType, which is set by the base constructor from the definition passed in.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[ManaEntry - {0}]", ManaType.Name);
        }
    }
}
