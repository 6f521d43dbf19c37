/*
 * Shows a configured visual effect in response to one token effect's events. On StartEvent, any
 * running effect is stopped and a new one is spawned, either now or after SpawnDelay through
 * TimerService. An end event or Detach stops the running effect and cancels a pending spawn. The
 * spawn point comes from the config's Anchor: the token's own effect container, or a hero anchor
 * on the owner's or creator's arena character.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.VisualEffects;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.View
{
	public class TokenEventVisualizer
	{
		private readonly TokenEventVisualizerConfig config;
		private readonly Transform tokenEffectContainer;
		private TokenEntryAttachment token;
		private VisualEffect effectInstance;
		private TimerHandle delayHandle;

		public TokenEventVisualizer(TokenEventVisualizerConfig config, Transform tokenEffectContainer)
		{
			this.config = config;
			this.tokenEffectContainer = tokenEffectContainer;
		}

		public void AttachTo(TokenEntryAttachment token)
		{
			Detach();
			this.token = token;
			token.TokenEffect.OnEventOccured.AddListener(OnTokenEventOccured);
		}

		public void Detach()
		{
			if (token != null)
			{
				KillDelayTimer();
				DestroyEffect();
				token.TokenEffect.OnEventOccured.RemoveListener(OnTokenEventOccured);
				token = null;
			}
		}

		private void OnTokenEventOccured(ETokenEvents eventType)
		{
			if (eventType == config.StartEvent)
			{
				// Stopping first means a repeated start event restarts the effect rather than
				// stacking a second lasting instance.
				DestroyEffect();
				if (config.SpawnDelay <= 0f)
				{
					InstantiateEffect();
					return;
				}
				KillDelayTimer();
				delayHandle = GlobalContext.GetService<TimerService>().AddTimer(InstantiateEffect, config.SpawnDelay);
			}
			else
			{
				if (config.EndEvents.Contains(eventType))
				{
					KillDelayTimer();
					DestroyEffect();
				}
			}
		}

		private void InstantiateEffect()
		{
			// Poolable prefabs come from PrefabPool; others are instantiated fresh.
			VisualEffect newInstance = config.Prefab.IsPoolable ? PrefabPool.Get(config.Prefab) : Object.Instantiate(config.Prefab);
			Transform effectAnchor = GetEffectAnchor();
			if (config.AttachToAnchor)
			{
				// Passing false keeps local values, so the zero local position puts the effect
				// exactly on the anchor; with a null anchor it sits at the scene root at the world
				// origin.
				newInstance.transform.SetParent(effectAnchor, false);
				newInstance.transform.localPosition = Vector3.zero;
			}
			else
			{
				// Unparented effects only copy the anchor's current position and do not follow it;
				// with no anchor they spawn at the world origin.
				newInstance.transform.position = effectAnchor != null ? effectAnchor.position : Vector3.zero;
			}
			newInstance.StartEffect(config.OneShot);
			// One-shot effects are started and forgotten; only lasting ones are stored, so only
			// they are stopped later by DestroyEffect.
			if (!config.OneShot)
			{
				effectInstance = newInstance;
			}
		}

		private Transform GetEffectAnchor()
		{
			switch (config.Anchor)
			{
			case ETokenVisualAnchors.Token:
				return tokenEffectContainer;
			case ETokenVisualAnchors.Owner:
				return GetPlayerAnchor(token.Owner);
			case ETokenVisualAnchors.Creator:
				return GetPlayerAnchor(token.Creator);
			// Any other anchor value yields null, which InstantiateEffect handles with its origin
			// fallback.
			default:
				return null;
			}
		}

		private Transform GetPlayerAnchor(SuperSpellPlayer player)
		{
			ArenaCharacterProjector characterProjector = GlobalContext.GetService<MatchArenaService>().GetCharacterProjector(player);
			HeroAttachmentAnchor anchor = characterProjector.Character.GetAnchor(config.HeroAnchor);
			// Unity's overloaded null check also treats a destroyed anchor as missing, and the
			// character projector's EffectContainer is used instead.
			if (!(anchor != null))
			{
				return characterProjector.EffectContainer.transform;
			}
			return anchor.transform;
		}

		private void DestroyEffect()
		{
			if (effectInstance != null)
			{
				// StopEffect is called rather than destroying the object, and the reference is
				// dropped so the next start spawns a new instance.
				effectInstance.StopEffect();
				effectInstance = null;
			}
		}

		private void KillDelayTimer()
		{
			if (delayHandle != null)
			{
				GlobalContext.GetService<TimerService>().RemoveTimer(delayHandle);
				delayHandle = null;
			}
		}
	}
}
