using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers
{
    /// <summary>
    /// Informs the attached listener automatically when the profile updates.
    /// </summary>
    public class PlayerProfileUpdateNotifier : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the profile updates should be observed and the hook method gets called automatically.
        /// </summary>
        public bool AutomaticUpdate { get; private set; }

        public event Action<SpellSystem.EffectSystem.VOs.User> UpdateEvent;
        
        /// <summary>
        /// List of all updates that should not trigger the <see cref="UpdateEvent"/>.
        /// </summary>
        private readonly HashSet<object> callerList;

        public PlayerProfileUpdateNotifier()
        {
            this.AutomaticUpdate = false;
            this.callerList = new HashSet<object>();
        }

        /// <summary>
        /// Enables the <see cref="AutomaticUpdate"/> property. 
        /// The <see cref="UpdateEvent"/> method triggers when any data of the player profile updates.
        /// Use <see cref="ForceUpdate"/> to trigger the update manually.
        /// </summary>
        public void EnableAutomaticUpdate(object caller)
        {
            // Automatic updates resume only after every caller that disabled them has enabled them
            // again.
            this.callerList.Remove(caller);

            if (this.callerList.Count > 0)
            {
                return;
            }

            if (this.AutomaticUpdate) 
                return;
            
            this.AutomaticUpdate = true;
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnProfileUpdated);
        }

        /// <summary>
        /// Remove the listener from the profile updater signal.
        /// </summary>
        public void DisableAutomaticUpdate(object caller)
        {
            // The caller is recorded even if updates were already off, so each caller blocks until
            // it re-enables.
            this.callerList.Add(caller);
            if (!this.AutomaticUpdate) 
                return;

            this.AutomaticUpdate = false;
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnProfileUpdated);
        }

        /// <summary>
        /// Invokes the <see cref="UpdateEvent"/> method immediately while <see cref="AutomaticUpdate"/> is enabled.
        /// </summary>
        public void ForceUpdate()
        {
            // Manual updates are suppressed while any caller holds updates disabled.
            if (!this.AutomaticUpdate)
            {
                return;
            }
            var profile = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGameState>().User;
            OnProfileUpdated(profile);
        }

        /// <summary>
        /// Clears the callers and subscribers; the notifier can still be re-enabled afterwards.
        /// </summary>
        public void Dispose()
        {
            this.callerList.Clear();
            this.AutomaticUpdate = false;
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnProfileUpdated);
            this.UpdateEvent = null;
        }

        private void OnProfileUpdated(SpellSystem.EffectSystem.VOs.User profile)
        {
            UpdateEvent.TryInvoke(profile);
        }
    }
}
