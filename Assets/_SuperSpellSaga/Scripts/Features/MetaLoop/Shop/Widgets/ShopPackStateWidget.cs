/*
 * Overlays a shop package's blocking condition: locked, out of stock, or on cooldown with a
 * countdown. Setup subscribes to the cooldown timer's start, tick and finish, the purchase count
 * and the lock flag. Each of these events reruns UpdateState, which activates at most one of the
 * three overlay objects based on GetState. Ticks go straight to SetCooldown to refresh the
 * countdown text. Subscriptions are dropped on the next Setup and in OnDestroy.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

#pragma warning disable 649

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
	public class ShopPackStateWidget : AWidget
	{
		[SerializeField] private GameObject cooldownParent;
		[SerializeField] private GameObject unavailableParent;
		[SerializeField] private GameObject lockedParent;
		[SerializeField] private LocalizedTextComponent cooldownText;

		private ShopPackageState state;

		/// <summary>
		/// Shared timer text; each SetCooldown call updates its duration and passes the result to
		/// the text component.
		/// </summary>
		private readonly LocalizedTimerWithUnits localizedTimer = new LocalizedTimerWithUnits(TimeSpan.Zero, 2);

		protected override void OnDestroy()
		{
			base.OnDestroy();
			UnregisterFromState();
		}

		protected override void InitializeWidget()
		{
			base.InitializeWidget();
			cooldownParent.SetActive(false);
			unavailableParent.SetActive(false);
			lockedParent.SetActive(false);
		}

		public void Setup(ShopPackageState state)
		{
			// Releases the previous state, so rebinding to another package leaves no stale
			// handlers.
			UnregisterFromState();
			this.state = state;
			state.CooldownTimer.OnStarted += UpdateState;
			state.CooldownTimer.OnUpdated += SetCooldown;
			state.CooldownTimer.OnFinished += UpdateState;
			state.PurchaseCount.Subscribe(OnStackSizeChanged);
			
			state.IsLocked.Subscribe(OnLockedChanged);
			
			UpdateState();
		}

		private void OnStackSizeChanged(int old, int now)
		{
			UpdateState();
		}

		[ExposeToEditor]
		private void UpdateState()
		{
			switch (state.GetState())
			{
				case EPackageState.Locked:
					lockedParent.SetActive(true);
					unavailableParent.SetActive(false);
					cooldownParent.SetActive(false);
					break;
				case EPackageState.OutOfStock:
					lockedParent.SetActive(false);
					unavailableParent.SetActive(true);
					cooldownParent.SetActive(false);
					break;
				case EPackageState.Cooldown:
					lockedParent.SetActive(false);
					unavailableParent.SetActive(false);
					cooldownParent.SetActive(true);
					// Writes the current remaining time at once, so the text is correct before the
					// first tick arrives.
					SetCooldown(state.CooldownTimer.TimeLeft);
					break;
				// Purchaseable and any other state show no overlay.
				default:
					// no state
					cooldownParent.SetActive(false);
					unavailableParent.SetActive(false);
					lockedParent.SetActive(false);
					break;
			}
		}

		private void OnLockedChanged(bool oldState, bool newState)
		{
			UpdateState();
		}

		private void UnregisterFromState()
		{
			if (state != null)
			{
				state.CooldownTimer.OnStarted -= UpdateState;
				state.CooldownTimer.OnUpdated -= SetCooldown;
				state.CooldownTimer.OnFinished -= UpdateState;
				state.PurchaseCount.Unsubscribe(OnStackSizeChanged);
				state.IsLocked.Unsubscribe(OnLockedChanged);
				state = null;
			}
		}

		private void SetCooldown(TimeSpan cooldown)
		{
			// The countdown text is optional; without it, the cooldown overlay is shown with no
			// time.
			if (cooldownText != null)
			{
				cooldownText.SetText(localizedTimer.SetDuration(cooldown));
			}
		}
	}
}
