/*
 * Tracks the soft currency received through spell sharing and two cooldowns taken from backend
 * data. When the share-reset cooldown finishes, the received amount drops to zero and a
 * SpellSharingResetSignal is dispatched.
 */
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Signals;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class SpellSharingStorage
    {
        public readonly Observable<int> ReceivedSoftCurrency;
        public readonly Cooldown RequestCooldown;
        public readonly Cooldown ShareResetCooldown;

        public SpellSharingStorage()
		{
			RequestCooldown = new Cooldown();
            ShareResetCooldown = new Cooldown();
            // Subscribing here ties the reset to the cooldown for the whole life of this object.
            ShareResetCooldown.OnFinished += OnShareReset;

			ReceivedSoftCurrency = new Observable<int>();
			ReceivedSoftCurrency.Value = 0;
		}

        /// <summary>
        /// Replaces the received amount and sets both cooldowns from the backend values, in
        /// seconds.
        /// </summary>
        public void Update(BackendSpellSharingData data)
        {
            ReceivedSoftCurrency.Value = data.receivedIncome;
            RequestCooldown.SetSecondsLeft(data.requestCooldown);
            ShareResetCooldown.SetSecondsLeft(data.sharingResetCooldown);
        }

        /// <summary>
        /// Zeroes the amount before dispatching, so listeners already see 0.
        /// </summary>
        private void OnShareReset()
        {
            ReceivedSoftCurrency.Value = 0;

            GlobalContext.GetSignal<SpellSharingResetSignal>().Dispatch();
        }
	}
}
