/*
 * Adds a debug button to the skin details view that sends a cheat backend request for the skin
 * shown in the linked details widget. When the request succeeds, it applies the returned user data
 * and shows a toast. Nothing is sent when that skin is already unlocked, and a failure is only
 * logged with its message.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.UI;
using Assets._SuperSpellSaga.Scripts.Network.Data;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection
{
    public class SkinCheatWidget : MonoBehaviour
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SkinDialog));

        [SerializeField] private SkinDetailsWidget skinWidget;
        [SerializeField] private Button getFragmentButton;

        private void Awake()
        {
            getFragmentButton.onClick.AddListener(OnGetFragment);
        }

        private void OnGetFragment()
        {
            if (skinWidget.Skin.IsUnlocked)
                return;

            // The handle is registered before the request is sent and is passed back with the
            // returned user, which ties the update to this request.
            var handle = BackendResponseHandler.RegisterUserUpdate();

            // The request carries the skin's hero id followed by the skin id, and it expects the
            // updated backend user in reply.
            CheatBackendRequest
                .SendRequest<BackendUser>("getSkinFragmentForActiveHero", skinWidget.Skin.Hero.Id, skinWidget.Skin.Id)
                .Then(user =>
                {
                    BackendResponseHandler.HandleBackendUser(handle, user);
                    
                    var toast = new ToastVO(new FixedLocalizedText("Fragment cheated!"));
                    GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toast);
                })
                .Catch((ex) =>
                {
                    LOGGER.LogError(ex.Message);
                });
        }
    }
}
