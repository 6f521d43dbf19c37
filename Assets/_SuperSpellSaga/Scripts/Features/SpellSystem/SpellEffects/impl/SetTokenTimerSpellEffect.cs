using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Stops or restarts the lifetime countdown of the selected tokens. All effects of this kind
    /// share one anchor, so a timer stopped by one is started again by another.
    /// </summary>
    public class SetTokenTimerSpellEffect : ATokenTimerSpellEffect
    {
        private static readonly object TimerAnchor = new object();

        private readonly ObscuredBool setTimerEnabled;

        public SetTokenTimerSpellEffect(IGridEntrySelector selector, ObscuredBool setTimerEnabled) : base(selector)
        {
            this.setTimerEnabled = setTimerEnabled;
        }

        protected override void ApplyTo(TokenEntryAttachment token)
        {
            if (setTimerEnabled)
            {
                token.EnableUpdate(TimerAnchor);
            }
            else
            {
                token.DisableUpdate(TimerAnchor);
            }
        }

        public override ISpellEffect Clone()
        {
            return new SetTokenTimerSpellEffect(Selector, setTimerEnabled);
        }
    }
}
