/*
 * Plays a configured sound in response to one token effect's events. The config's StartEvent plays
 * it, either at once or after PlayDelay through TimerService, and any of its EndEvents cancels a
 * pending delay and stops the sound. Only the latest sound's handle is kept, so stopping affects
 * that one. AttachTo first detaches from any previous token, so one instance follows one token at
 * a time.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.View
{
	public class TokenEventAudioPlayer
	{
		private readonly TokenEventAudioConfig config;
		private TokenEntryAttachment token;
		private TimerHandle delayHandle;
		private AudioPlayerHandle audioHandle;

		public TokenEventAudioPlayer(TokenEventAudioConfig config)
		{
			this.config = config;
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
				// Only looping audio is cut off on detach; a one-shot sound plays to its end.
				if (config.Loop)
				{
					StopAudio();
				}
				token.TokenEffect.OnEventOccured.RemoveListener(OnTokenEventOccured);
				token = null;
			}
		}

		private void OnTokenEventOccured(ETokenEvents eventType)
		{
			if (eventType == config.StartEvent)
			{
				// A delay of zero or less plays the sound at once without touching the timer.
				if (config.PlayDelay <= 0f)
				{
					PlayAudio();
					return;
				}
				KillDelayTimer();
				delayHandle = GlobalContext.GetService<TimerService>().AddTimer(PlayAudio, config.PlayDelay);
			}
			else
			{
				// Because the start check comes first, an event that is both StartEvent and listed
				// in EndEvents only starts the sound.
				if (config.EndEvents.Contains(eventType))
				{
					KillDelayTimer();
					StopAudio();
				}
			}
		}

		private void PlayAudio()
		{
			// Stopping the previous loop first keeps at most one looping sound per player;
			// one-shot sounds may overlap.
			if (config.Loop)
			{
				StopAudio();
			}
			audioHandle = GlobalContext.GetService<AudioPlayerService>().PlaySound(config.AudioProvider.GetAudioClip(), config.Loop);
		}

		private void StopAudio()
		{
			if (audioHandle != null)
			{
				GlobalContext.GetService<AudioPlayerService>().StopSound(audioHandle);
				audioHandle = null;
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
