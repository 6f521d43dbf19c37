/*
 * Connects a SoundsOptionWidget to the audio service. On registration it hands the widget its
 * change callback and sets each category's toggle to the inverse of the service's muted state; on
 * unregistration it clears the callback. A toggle change becomes a SetAudioVolumeSignal with
 * volume 1 when activated and 0 when not.
 */
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using GameUtilities.Communication.Registries.impl;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class SoundsOptionWidgetController : AWidgetController<SoundsOptionWidget>
    {
        protected override void RegisterAtWidget(SoundsOptionWidget widget)
        {
            base.RegisterAtWidget(widget);

            widget.SetSettingChangedCallback(OnSettingChanged);

            foreach(var category in (EAudioCategory[])Enum.GetValues(typeof(EAudioCategory)))
            {
                var isMuted = GlobalContext.GetService<AudioPlayerService>().IsMuted(category);
                widget.SetCategoryState(category, !isMuted);
            }
        }

        protected override void UnregisterFromWidget(SoundsOptionWidget widget)
        {
            base.UnregisterFromWidget(widget);

            widget.SetSettingChangedCallback(null);
        }

        private void OnSettingChanged(EAudioCategory category, bool isActivated)
        {
            GlobalContext.Signals.Get<SetAudioVolumeSignal>().Dispatch(category, isActivated ? 1f : 0f);
        }
    }
}
