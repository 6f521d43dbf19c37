/*
 * Three commands keep one active spell effect per player in ActiveSpellEffectModel. Setting a new
 * effect first dispatches a cancel signal for the caster, then stores, activates, signals and logs
 * the new effect. Cancelling deactivates a running effect, clears its slot, signals and logs it. A
 * projectile break on a spell without Block meta also pushes back the target's next wave spawn.
 * The per-tick update deactivates, clears and signals every effect whose end tick has been
 * reached.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using System.Collections.Generic;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Commands
{
	public class CancelActiveSpellEffectCommand : ICommand<SpellBreakVO>
	{
		private readonly ActiveSpellEffectModel model;

		public CancelActiveSpellEffectCommand(ActiveSpellEffectModel model)
		{
			this.model = model;
		}

		public void Execute(SpellBreakVO breakData)
		{
			var activeEffect = model.GetActiveEffect(breakData.Target);
			// An effect that is stored but not running is left in its slot untouched.
			if (activeEffect != null && activeEffect.IsRunning)
			{
				activeEffect.Deactivate(ESpellEffectTriggers.OnCancel, breakData.Trigger);
				// Clearing the slot after Deactivate makes later lookups for this target return
				// null.
				model.SetActiveEffect(breakData.Target, null);

				GlobalContext.GetSignal<ActiveSpellEffectCanceledSignal>().Dispatch(activeEffect);
				GlobalContext.GetService<MatchLogger>().Log(new ActiveSpellFinishedEvent(ESpellEffectTriggers.OnCancel, (int)activeEffect.SpellData.Spell.Id), breakData.Target);

				// Only projectile breaks carry the spawn penalty, and spells marked with Block
				// meta are exempt from it.
				if (breakData.Reason == CancelActiveSpellReason.PROJECTILE && !activeEffect.SpellData.Spell.HasMeta(EEffectMetaInformation.Block))
                {
					// The configured delay is truncated to a whole turn count before it is passed
					// on.
					var turnDelay = (int)GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.ActiveSpellBreakTurnDelay;
					GlobalContext.GetModel<IGridWaveModel>().GetPlayerData(breakData.Target).ModifyNextSpawnTurn(EWaveTurnUpdateReasons.ActiveSpellBroken, turnDelay, activeEffect);
				}
			}
		}
	}

	public class SetActiveSpellEffectCommand : ICommand<ActiveSpell>
	{
		private readonly ActiveSpellEffectModel model;

		public SetActiveSpellEffectCommand(ActiveSpellEffectModel model)
		{
			this.model = model;
		}

		public void Execute(ActiveSpell activeEffect)
		{
			// The cancel goes out before the model is updated, so any cancel handler still finds
			// the caster's previous effect rather than the new one.
			GlobalContext.GetSignal<CancelActiveSpellEffectSignal>().Dispatch(new SpellBreakVO(activeEffect.SpellData.Caster, CancelActiveSpellReason.NEW_CAST, activeEffect));
			model.SetActiveEffect(activeEffect.SpellData.Caster, activeEffect);

			// Activation comes after storing, so the effect is already findable by its caster when
			// it activates.
			activeEffect.Activate();
			GlobalContext.GetSignal<ActiveSpellEffectSetSignal>().Dispatch(activeEffect);
			GlobalContext.GetService<MatchLogger>().Log(new ActiveSpellStartedEvent((int)activeEffect.SpellData.Spell.Id), activeEffect.SpellData.Caster);
		}
	}

	public class UpdateActiveSpellEffectsCommand : ICommand
	{
		private readonly ActiveSpellEffectModel model;

		public UpdateActiveSpellEffectsCommand(ActiveSpellEffectModel model)
		{
			this.model = model;
		}

		public void Execute()
		{
			var tick = GlobalContext.GetModel<IMatchStateModel>().CurrentTick;
			// The effects are copied into a pooled list because the loop clears model slots while
			// it walks them.
			var activeSpells = ListPool<ActiveSpell>.Get();
			activeSpells.AddRange(model.GetActiveSpellEffects());
			foreach (var activeSpell in activeSpells)
			{
				// The comparison is inclusive: an effect with EndTick 50 expires in the update at
				// tick 50, not 51.
				if (activeSpell.EndTick <= tick)
				{
					activeSpell.Deactivate(ESpellEffectTriggers.OnTimeOut);
					model.SetActiveEffect(activeSpell.SpellData.Caster, null);
					GlobalContext.GetSignal<ActiveSpellEffectTimedOutSignal>().Dispatch(activeSpell);
					GlobalContext.GetService<MatchLogger>().Log(new ActiveSpellFinishedEvent(ESpellEffectTriggers.OnTimeOut, (int) activeSpell.SpellData.Spell.Id), activeSpell.SpellData.Caster);
				}
			}
			// The list goes back to the pool and must not be used after this call.
			ListPool<ActiveSpell>.Pool(activeSpells);
		}
	}
}
