/*
 * Grid entry attachment that holds a spell card. Its mana type comes from the spell definition.
 * Its base power is recomputed from the definition and the card's level on every read. Its power
 * modifiers are the default one, followed by one for each modifier definition the spell lists.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;

	public class SpellEntryAttachment : AGridEntryAttachment
    {
        public override EAttachmentTypes Type { get { return EAttachmentTypes.Spell; } }
        public ISpellCard Spell { get; private set; }

        public override ObscuredInt BasePower
        {
            get
            {
                // Nothing is cached, so if the card's Level changes, the next read returns the
                // power for the new level.
                return Spell.SpellDefinition.GetCalculatedPower(Spell.Level);
            }
        }

        public SpellEntryAttachment(ISpellCard spell)
            : base(spell.SpellDefinition.ManaType)
        {
            Spell = spell;
            SpellPowerModifiers.Add(new DefaultSpellPowerModifier());
            // A definition with no power modifier list leaves only the default modifier. Each
            // listed definition builds a modifier bound to this attachment, after Spell has been
            // set.
            if (spell.SpellDefinition.PowerModifiers != null)
            {
                foreach (var modifierDefinition in spell.SpellDefinition.PowerModifiers)
                {
                    SpellPowerModifiers.Add(modifierDefinition.GetModifier(this));
                }
            }
        }

        public override bool HasMetaInformation(EEffectMetaInformation meta)
        {
            // Meta answers come entirely from the spell definition.
            return Spell.SpellDefinition.HasMeta(meta);
        }

        public override string ToString()
        {
            return string.Format("[SpellEntry - {0}]", Spell.SpellDefinition.Description.Name);
        }
    }
}
