using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs
{
    /// <summary>
    /// One cast of a spell card: who casts it, in which turn, for how many ticks, with which power
    /// and chain length, and the players it aims at. Effects work on clones of it.
    /// </summary>
    public class SpellCastVO
    {
        public ISpellCard Card { get; private set; }
        public SuperSpellPlayer Caster { get; private set; }
        public ObscuredInt CastTurn { get; private set; }
        public ObscuredInt CastDurationTicks { get; set; }
        public ObscuredInt SpellLength { get; private set; }

        /// <summary>
        /// Shared by all clones of a cast until a clone is given a new power.
        /// </summary>
        public SpellPower CastPower { get; set; }

        public SpellEntity SpellEntity { get; set; }

        /// <summary>
        /// The player the effects start from; the caster until an effect moves it.
        /// </summary>
        public SuperSpellPlayer EffectProxy { get; set; }

        public List<SpellCastTargetVO> Targets { get; private set; }

        public SpellDefinition Spell
        {
            get { return Card.SpellDefinition; }
        }

        public ObscuredInt SpellLevel
        {
            get { return Card.Level; }
        }

        /// <summary>
        /// Values kept by this cast alone; a clone starts with a copy.
        /// </summary>
        private Dictionary<ESpellCastParameters, object> parameters;

        /// <summary>
        /// Values seen by the cast and all of its clones.
        /// </summary>
        private Dictionary<ESpellCastParameters, object> sharedParameters;

        public SpellCastVO(ISpellCard card, SuperSpellPlayer caster, ObscuredInt castTurn, ObscuredInt castDurationTicks, SpellPower castPower, ObscuredInt spellLength)
        {
            Card = card;
            Caster = caster;
            EffectProxy = caster;
            CastTurn = castTurn;
            CastDurationTicks = castDurationTicks;
            CastPower = castPower;
            SpellLength = spellLength;
            Targets = new List<SpellCastTargetVO>();
            parameters = new Dictionary<ESpellCastParameters, object>();
            sharedParameters = new Dictionary<ESpellCastParameters, object>();
        }

        /// <summary>
        /// Copies the cast. With clone set the targets are copied too (as targets of the copy);
        /// without it the copy starts with no targets.
        /// </summary>
        public SpellCastVO Clone(bool clone = false)
        {
            SpellCastVO copy = new SpellCastVO(Card, Caster, CastTurn, CastDurationTicks, CastPower, SpellLength);
            copy.EffectProxy = EffectProxy;
            copy.SpellEntity = SpellEntity;
            copy.parameters = new Dictionary<ESpellCastParameters, object>(parameters);
            copy.sharedParameters = sharedParameters;

            if (clone)
            {
                foreach (SpellCastTargetVO target in Targets)
                {
                    SpellCastTargetVO targetCopy = new SpellCastTargetVO(copy, target.Player);
                    targetCopy.Power = target.Power;
                    copy.Targets.Add(targetCopy);
                }
            }

            return copy;
        }

        /// <summary>
        /// Stores a value for this cast; with shared set, every clone of the cast sees it.
        /// </summary>
        public void SetSpellCastParameter(ESpellCastParameters parameter, object value, bool shared = false)
        {
            if (shared)
            {
                sharedParameters[parameter] = value;
            }
            else
            {
                parameters[parameter] = value;
            }
        }

        /// <summary>
        /// Reads a value of this cast, else one shared by its clones, else the default.
        /// </summary>
        public T GetSpellCastParameter<T>(ESpellCastParameters parameter, T defaultValue)
        {
            object value;
            if (parameters.TryGetValue(parameter, out value) || sharedParameters.TryGetValue(parameter, out value))
            {
                return (T) value;
            }

            return defaultValue;
        }
    }
}
