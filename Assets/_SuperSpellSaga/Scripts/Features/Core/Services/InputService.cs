/*
 * Runs per-frame input work off UnityUpdateSignal. Each update processes the InputObserver and
 * polls at most one touch-screen keyboard session. The constructor subscribes and Dispose
 * unsubscribes. When the keyboard stops being active, the session calls its callback once with the
 * result and text, and the same update then clears the slot.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Input;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Services {
	public class InputService : IService, IDisposable {
		public readonly InputObserver Observer;
		
		public delegate void KeyboardInputCallback(bool success, string input);

		private KeyboardInput keyboardInput;
		
		public InputService() {
			Observer = new InputObserver();
			
			GlobalContext.GetSignal<UnityUpdateSignal>().AddListener(OnUpdate);
		}

		public void Dispose() {
			GlobalContext.GetSignal<UnityUpdateSignal>().RemoveListener(OnUpdate);
		}

		/// <summary>
		/// Gets input from a mobile keyboard. The callback will be called when keyboard gets hidden.
		/// </summary>
		public void GetKeyboardInput(KeyboardInputCallback callback, [NotNull] string text = "", TouchScreenKeyboardType type = TouchScreenKeyboardType.Default,
			[NotNull] int charLimit = 0, bool multiline = false, bool autoCorrection = false, bool secure = false) {
			// Only one session may be pending, so a second request throws until the first one
			// finishes. The slot is cleared after the callback returns, so opening a keyboard from
			// inside the callback also throws.
			if (keyboardInput == null) {
				var keyboard = TouchScreenKeyboard.Open(text, type, autoCorrection, multiline, secure);
				keyboard.characterLimit = charLimit;
				keyboardInput = new KeyboardInput(callback, keyboard);
			} else {
				throw new Exception("Keyboard already shown!");
			}
		}
		
		private void OnUpdate(float delta) {
			Observer.Process();

			if (keyboardInput != null) {
				keyboardInput.Update();
				
				if (keyboardInput.HasFinished) {
					keyboardInput = null;	
				}
			}
		}
		
		private class KeyboardInput {
			private readonly InputService.KeyboardInputCallback callback;
			private readonly TouchScreenKeyboard keyboard;
			
			public bool HasFinished { get; private set; }

			/// <summary>
			/// Assuming the input proved successful. Done is generally treated as a success.
			/// GetDone gets overridden sometimes when user switches apps or something else.
			/// </summary>
			public TouchScreenKeyboard.Status Status { get; private set; }

			public string Input => keyboard.text;

			public KeyboardInput(InputService.KeyboardInputCallback callback, TouchScreenKeyboard keyboard) {
				this.callback = callback;
				this.keyboard = keyboard;
				this.HasFinished = false;
			}

			public void Update() {
				// HasFinished makes the callback fire once, even though Update keeps being called
				// until the service drops this object.
				if (!HasFinished && !keyboard.active) {
					HasFinished = true;
					// Only Done counts as success; any other status reports false with an empty
					// string instead of the typed text.
					if (keyboard.status == TouchScreenKeyboard.Status.Done) {
						callback.Invoke(true, keyboard.text);
					} else {
						callback.Invoke(false, string.Empty);
					}
				}
			}
		}
	}
}
