/*
 * Carries the spell to display, the promise SpellUnlockDialog waits on before it can be dismissed,
 * and an optional callback run once its hide animation has ended.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using RSG;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
	public class SpellUnlockDialogContext : IDialogContext
	{
		public readonly SpellDefinition Spell;

		public readonly IPromise<Reward> Promise;

		public Action FinishedCallback { get; set; }

		public SpellUnlockDialogContext(SpellDefinition spell, IPromise<Reward> promise)
		{
			Spell = spell;
			Promise = promise;
		}
	}
}
