/*
 * Sets up the spell system's shared state and signal reactions through the binder. Each model is
 * created once here and the same instance is bound under its interface and passed to the services
 * and commands that use it, so they all read and write one shared state. Signals come from the
 * global registry, through either `GlobalContext.Signals.Get` or `GlobalContext.GetSignal`. The
 * match tick signal drives three commands: the cast queue update, the active effect update and the
 * token update. Match finish and match quit both stop active spells, and quit also cleans up
 * tokens.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Commands;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Commands;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Commands;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.CastSpeedModifier;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.HealEffectModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.SpellChargeModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.WaveCardCountModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Commands;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Commands;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells.Commands;

using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Commands.impl;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Communication;
using UnityUtilities.Communication.Signals.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Config
{
    /// <summary>
    /// The asset menu entry lets a designer create this config as an asset, and the duration
    /// definitions set on that asset reach the duration service when Bind runs.
    /// </summary>
    [CreateAssetMenu(
        fileName = "Config_SpellSystem",
        menuName = "SuperSpellSaga/Configuration/Spell System Config")]
    public class SpellSystemConfig : AConfigDefinition
    {
        /// <summary>
        /// Set in the Inspector and passed unchanged into SpellDurationService during Bind.
        /// </summary>
        [SerializeField]
        private SpellDurationDefinitions durationDefinition;

        /// <summary>
        /// Every call builds new model instances. Running it twice would give a second, separate
        /// set of models and commands instead of sharing the first set.
        /// </summary>
        public override void Bind(IBinder binder)
        {
            binder.BindModel<IProjectileModel>(new ProjectileModel());
            // Kept in a local so that MatchCastService, ActivateSpellCommand,
            // AddSpellToCastQueueCommand and UpdateCastQueueCommand all receive this one instance.
            MatchCastModel matchCastModel = new MatchCastModel();
            binder.BindModel<IMatchCastModel>(matchCastModel);
            binder.BindService(new MatchCastService(matchCastModel));

            IRegistry<IBaseSignal> signalRegistry = GlobalContext.Signals;
            binder.SignalBinder.BindCommand(
                signalRegistry.Get<CreateSpellSignal>(),
                new CreateSpellCommand());

            binder.SignalBinder.BindCommand(
                signalRegistry.Get<ActivateSpellSignal>(),
                new ActivateSpellCommand(matchCastModel));

            binder.BindService(new SpellEffectService());

            binder.BindService(new ManaService());

            binder.BindService(new SpellDurationService(durationDefinition));

            binder.SignalBinder.BindCommand(
                signalRegistry.Get<AddSpellToCastQeueSignal>(),
                new AddSpellToCastQueueCommand(matchCastModel));

            // Cast queue progress is driven by the match tick. The same tick signal is also bound
            // to the active effect update and the token update further down.
            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<MatchTickSignal>(),
                new UpdateCastQueueCommand(matchCastModel));

            binder.SignalBinder.BindCommand(
                signalRegistry.Get<SpellCastStartedSignal>(),
                new SpellCastStartedCommand());

            // This block and the four that follow (spell power, charge bar, heal effect, wave card
            // count) share one pattern. A model is bound under its interface, and an add command
            // and a remove command bound to paired signals both get that instance, so a remove
            // acts on the same collection the add filled.
            CastSpeedModifierModel castSpeedModifierModel = new CastSpeedModifierModel();
            binder.BindModel<ICastSpeedModifierModel>(castSpeedModifierModel);

            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<AddCastSpeedModifierSignal>(),
                new AddCastSpeedModifierCommand(castSpeedModifierModel));

            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<RemoveCastSpeedModifierSignal>(),
                new RemoveCastSpeedModifierCommand(castSpeedModifierModel));

            SpellPowerModifierModel spellPowerModifierModel = new SpellPowerModifierModel();
            binder.BindModel<ISpellPowerModifierModel>(spellPowerModifierModel);

            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<AddSpellPowerModifierSignal>(),
                new AddSpellPowerModifierCommand(spellPowerModifierModel));

            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<RemoveSpellPowerModifierSignal>(),
                new RemoveSpellPowerModifierCommand(spellPowerModifierModel));

            ChargeBarModifierModel chargeBarModifierModel = new ChargeBarModifierModel();
            binder.BindModel<IChargeBarModifierModel>(chargeBarModifierModel);

            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<AddChargeBarModifierSignal>(),
                new AddChargeBarModifierCommand(chargeBarModifierModel));

            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<RemoveChargeBarModifierSignal>(),
                new RemoveChargeBarModifierCommand(chargeBarModifierModel));

            HealEffectModifierModel healEffectModifierModel = new HealEffectModifierModel();
            binder.BindModel<IHealEffectModifierModel>(healEffectModifierModel);

            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<AddHealEffectModifierSignal>(),
                new AddHealEffectModifierCommand(healEffectModifierModel));

            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<RemoveHealEffectModifierSignal>(),
                new RemoveHealModifierCommand(healEffectModifierModel));

            WaveCardCountModifierModel waveCardCountModifierModel = new WaveCardCountModifierModel();
            binder.BindModel<IWaveCardCountModifierModel>(waveCardCountModifierModel);

            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<AddWaveCardCountModifierSignal>(),
                new AddWaveCardCountModifierCommand(waveCardCountModifierModel));

            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<RemoveWaveCardCountModifierSignal>(),
                new RemoveWaveCardCountModifierCommand(waveCardCountModifierModel));

            // This one instance is shared by six commands: set, stop on match finish, cancel,
            // damage taken, per-tick update and stop on match quit.
            ActiveSpellEffectModel activeSpellEffectModel = new ActiveSpellEffectModel();
            binder.BindModel<IActiveSpellEffectModel>(activeSpellEffectModel);

            binder.SignalBinder.BindCommand(
                signalRegistry.Get<SetActiveSpellEffectSignal>(),
                new SetActiveSpellEffectCommand(activeSpellEffectModel));

            // MatchFinishedSignal carries a MatchResultVO that StopAllActiveSpellsCommand does not
            // use, so the parameterless binding lets it subscribe while ignoring the payload. A
            // second, separate instance of the same command is bound to the quit signal below.
            binder.SignalBinder.BindParameterlessCommand<MatchResultVO>(
                GlobalContext.GetSignal<MatchFinishedSignal>(),
                new StopAllActiveSpellsCommand(activeSpellEffectModel));

            CancelActiveSpellEffectCommand cancelActiveSpellEffectCommand = new CancelActiveSpellEffectCommand(activeSpellEffectModel);
            binder.SignalBinder.BindCommand<SpellBreakVO>(
                signalRegistry.Get<CancelActiveSpellEffectSignal>(),
                cancelActiveSpellEffectCommand);

            // Damage results reach the active effect model here, so an effect can react when its
            // player is hit.
            binder.SignalBinder.BindCommand<DamageResult>(
                signalRegistry.Get<PlayerReceivedDamageSignal>(),
                new TriggerDamageTakenEffectCommand(activeSpellEffectModel));

            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<MatchTickSignal>(),
                new UpdateActiveSpellEffectsCommand(activeSpellEffectModel));

            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<MatchQuitSignal>(),
                new StopAllActiveSpellsCommand(activeSpellEffectModel));

            // Unlike the other models, this one is bound without an interface type argument, and
            // no service or command in this method is given this instance.
            binder.BindModel(new ShieldModel());

            // Shared by TokenService and by the register, unregister, update-enable, per-tick
            // update and quit cleanup commands. ResetTokenTimerCommand is built without it.
            TokenModel tokenModel = new TokenModel();
            binder.BindModel<ITokenModel>(tokenModel);

            binder.BindService(new TokenService(tokenModel));

            binder.SignalBinder.BindCommand(
                signalRegistry.Get<RegisterTokenSignal>(),
                new RegisterTokenCommand(tokenModel));

            binder.SignalBinder.BindCommand(
                signalRegistry.Get<UnregisterTokenSignal>(),
                new UnregisterTokenCommand(tokenModel));

            // The enable flag arrives as the signal's second value and is typed as an ObscuredBool
            // from the anti-cheat library.
            binder.SignalBinder.BindCommand<object, ObscuredBool>(
                signalRegistry.Get<SetTokenUpdateEnabledSignal>(),
                new SetTokenUpdateEnabledCommand(tokenModel));

            binder.SignalBinder.BindCommand(
                signalRegistry.Get<ResetTokenTimerSignal>(),
                new ResetTokenTimerCommand());

            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<MatchTickSignal>(),
                new UpdateTokensCommand(tokenModel));


            // The same instance backs MatchDamageService and PlayerCheckKilledCommand, so the kill
            // check sees the damage the service records.
            MatchDamageModel matchDamageModel = new MatchDamageModel();
            binder.BindModel<IMatchDamageModel>(matchDamageModel);
            binder.BindService(new MatchDamageService(matchDamageModel));

            binder.SignalBinder.BindCommand(
                GlobalContext.Signals.Get<PlayerCheckKilledSignal>(),
                new PlayerCheckKilledCommand(matchDamageModel));

            // Match quit has two bindings in this method: the active spell stop above and this
            // token cleanup.
            binder.SignalBinder.BindCommand(
                GlobalContext.GetSignal<MatchQuitSignal>(),
                new CleanupAllTokensCommand(tokenModel));
        }
    }
}
