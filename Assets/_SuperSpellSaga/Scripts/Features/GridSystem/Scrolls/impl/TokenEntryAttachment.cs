/*
 * Represents a token placed on a grid entry: it holds the creator, definition, level and a
 * lifetime countdown in ticks. The constructor takes the total lifetime from SpellDurationService,
 * or uses zero and adds its own anchor to the update flag when the definition has no lifetime.
 * AttachTo records the grid's owner, creates a new token effect and listens for entry events. Only
 * a later Spawn event attaches that effect and registers the token. DetachFrom undoes these steps,
 * so it must only follow AttachTo.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Common.impl;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl
{
	public class TokenEntryAttachment : AGridEntryAttachment
	{
		//--------------------------------------------------------------------------
		// Fields
		//--------------------------------------------------------------------------

		private readonly AnchoredBool updateLifeTime;

		/// <summary>
		/// ResetTimer dispatches this signal, and the constructor calls ResetTimer before any
		/// listener can be added, so the first dispatch reaches no one.
		/// </summary>
		private readonly Signal onTimerResetSignal = new Signal();

		//--------------------------------------------------------------------------
		// API
		//--------------------------------------------------------------------------

		// Properties

		public ISignal OnTimerResetSignal
		{
			get { return onTimerResetSignal; }
		}

		public override EAttachmentTypes Type
		{
			get { return EAttachmentTypes.Token; }
		}

		public override ObscuredInt BasePower
		{
			// Tokens carry no base power of their own.
			get { return 0; }
		}

		public bool UpdateLifeTime
		{
			get { return updateLifeTime; }
		}

		/// <summary>
		/// The setter is public, unlike TotalLifeTimeTicks; ResetTimer puts it back to the total.
		/// </summary>
		public ObscuredInt RemainingLifeTimeTicks { get; set; }

		public ObscuredInt TotalLifeTimeTicks { get; private set; }

		public SuperSpellPlayer Creator { get; private set; }

		/// <summary>
		/// Set only in AttachTo from the grid's owner, so it stays null until attached and may
		/// differ from Creator.
		/// </summary>
		public SuperSpellPlayer Owner { get; private set; }

		public TokenDefinition Definition { get; private set; }

		public ObscuredInt TokenLevel { get; private set; }

		public ObscuredBool IsConsumable
		{
			// Read from the definition on each access, not stored.
			get { return Definition.IsConsumable; }
		}

		/// <summary>
		/// Null until AttachTo creates it; each attach makes a new effect instance.
		/// </summary>
		public ITokenEffect TokenEffect { get; private set; }

		//--------------------------------------------------------------------------
		// Public Methods
		//--------------------------------------------------------------------------

		// Constructor

		public TokenEntryAttachment(SuperSpellPlayer creator, TokenDefinition definition, ObscuredInt level) :
			base(definition.ManaType)
		{
			Creator = creator;
			Definition = definition;
			TokenLevel = level;

			updateLifeTime = new AnchoredBool(true);

			// For example, a definition with LifeTime None ends construction with total and
			// remaining ticks both 0 and this instance added as an anchor on the update flag.
			if (Definition.LifeTime != ETokenLifeTimes.None)
			{
				TotalLifeTimeTicks = GlobalContext
					.GetService<SpellDurationService>()
					.GetTokenLifeTimeTicks(Definition.LifeTime);
			}
			else
			{
				TotalLifeTimeTicks = 0;
				updateLifeTime.AddAnchor(this);
			}

			// Runs after TotalLifeTimeTicks is set, so the remaining ticks start at the full
			// lifetime.
			ResetTimer();
		}

		/// <summary>
		/// Removes only the anchor passed in, so a caller must pass the same object it gave to
		/// DisableUpdate.
		/// </summary>
		public void EnableUpdate(object anchor)
		{
			updateLifeTime.RemoveAnchor(anchor);
		}

		public void DisableUpdate(object anchor)
		{
			updateLifeTime.AddAnchor(anchor);
		}

		public void ResetTimer()
		{
			RemainingLifeTimeTicks = TotalLifeTimeTicks;
			onTimerResetSignal.Dispatch();
		}


		public override string ToString()
		{
			// Uses the definition's name, so Definition must be set, which the constructor does.
			return string.Format("[TokenEntry - {0}]", Definition.name);
		}

		public override bool HasMetaInformation(EEffectMetaInformation meta)
		{
			// Meta information comes entirely from the token definition.
			return Definition.HasMeta(meta);
		}

		public override void AttachTo(IGridEntry entry)
		{
			base.AttachTo(entry);
			Owner = entry.Grid.Owner;
			// The effect is created here but only attached to this token on the Spawn event.
			TokenEffect = Definition.MatchDefinition.InstantiateEffect();
			entry.EventSignal.AddListener(OnEntryEventOccured);
		}

		//Event Handler

		private void OnEntryEventOccured(IGridEntryEventVO eventVo)
		{
			// The effect attaches and the token registers only when the entry spawns on the grid,
			// not on grid attach.
			if (eventVo.EventType == EGridEntryEventTypes.Spawn)
			{
				TokenEffect.AttachTo(this);
				GlobalContext.GetSignal<RegisterTokenSignal>().Dispatch(this);
			}
		}

		/// <summary>
		/// Unregisters even if the spawn event never arrived; the base detach runs last so
		/// the entry is still linked during teardown.
		/// </summary>
		public override void DetachFrom(IGridEntry entry)
		{
			// Relies on TokenEffect, which exists only after AttachTo has run.
			TokenEffect.Detach(false);
			entry.EventSignal.RemoveListener(OnEntryEventOccured);
			GlobalContext.GetSignal<UnregisterTokenSignal>().Dispatch(this);
			base.DetachFrom(entry);
		}
	}
}
