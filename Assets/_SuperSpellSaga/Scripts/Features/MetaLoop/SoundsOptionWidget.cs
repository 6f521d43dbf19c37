/*
 * View half of the sound options. Two toggles, one for background and one for effect sounds,
 * report user changes through a single callback tagged with the matching EAudioCategory, and
 * SetCategoryState sets a toggle from outside without going through that callback. The callback is
 * supplied and cleared by a controller. Toggle listeners are added in InitializeWidget and removed
 * in DestroyWidget.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Assets.Source.Prefabed;
using System;
using UnityEngine;
using UnityUtilities.Extensions;
using static UnityUtilities.Extensions.ActionExtensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class SoundsOptionWidget : AWidget
    {
        [PrefabLink]
        [SerializeField] private ToggleWidget backgroundSoundsToggle;

        [PrefabLink]
        [SerializeField] private ToggleWidget effectSoundsToggle;

        /// <summary>
        /// Receives (category, isActivated) for each toggle change. It is set by the controller on
        /// registration and set back to null on unregistration.
        /// </summary>
        private Action<EAudioCategory, bool> settingChangedCallback;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            backgroundSoundsToggle.OnChanged.AddListener(OnBackgroundSoundsChanged);
            effectSoundsToggle.OnChanged.AddListener(OnEffectSoundsChanged);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();

            backgroundSoundsToggle.OnChanged.RemoveListener(OnBackgroundSoundsChanged);
            effectSoundsToggle.OnChanged.RemoveListener(OnEffectSoundsChanged);
        }

        public void SetSettingChangedCallback(Action<EAudioCategory, bool> callback)
        {
            settingChangedCallback = callback;
        }

        /// <summary>
        /// Only Background and Effect have a toggle here. All and any other value leave the widget
        /// unchanged, so a caller looping over every category only affects the two toggles.
        /// </summary>
        public void SetCategoryState(EAudioCategory category, bool isActivated)
        {
            switch(category)
            {
                case EAudioCategory.All:
                    {
                        break;
                    }

                case EAudioCategory.Background:
                    {
                        backgroundSoundsToggle.SetState(isActivated);
                        break;
                    }

                case EAudioCategory.Effect:
                    {
                        effectSoundsToggle.SetState(isActivated);
                        break;
                    }

                default:
                    {
                        break;
                    }
            }

            
        }

        private void OnAllSoundsChanged(bool isActivated)
        {
            settingChangedCallback.TryInvoke<EAudioCategory, bool>(EAudioCategory.All, isActivated);
        }

        /// <summary>
        /// Each toggle handler tags the value with its own category before passing it on through
        /// TryInvoke.
        /// </summary>
        private void OnBackgroundSoundsChanged(bool isActivated)
        {
            settingChangedCallback.TryInvoke<EAudioCategory, bool>(EAudioCategory.Background, isActivated);
        }

        private void OnEffectSoundsChanged(bool isActivated)
        {
            settingChangedCallback.TryInvoke<EAudioCategory, bool>(EAudioCategory.Effect, isActivated);
        }
    }
}
