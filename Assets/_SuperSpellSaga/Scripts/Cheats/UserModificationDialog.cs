/*
 * Dialog for scheduling a user modification on the backend. Four input fields give an action type,
 * a hero definition, an integer value and a string, and the send button posts them as the
 * "addUserModification" cheat. A successful reply only shows a "User modification scheduled"
 * toast.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets._SuperSpellSaga.Scripts.Network.Data;

namespace Assets._SuperSpellSaga.Scripts.Cheats
{
    public class UserModificationDialog : ADialog
    {
         [SerializeField] private TMP_InputField actionTypeField;
         [SerializeField] private TMP_InputField heroDefinitionField;
         [SerializeField] private TMP_InputField intField;
         [SerializeField] private TMP_InputField stringField;
         [SerializeField] private Button sendButton;
         
         private List<int> heroDefinitionIds;

        protected override void InitializeView()
        {
            base.InitializeView();
            
            // The integer content type restricts typing to whole numbers. The fields can still be
            // left empty, and their text is sent without parsing.
            heroDefinitionField.contentType = TMP_InputField.ContentType.IntegerNumber;
            intField.contentType = TMP_InputField.ContentType.IntegerNumber;
            
            sendButton.onClick.AddListener(OnSend);
        }

        private void OnSend()
        {
            // Upper-cased, so "add" and "Add" are both sent as "ADD".
            var actionType = actionTypeField.text.ToUpper();
            var heroDefinition = heroDefinitionField.text;
            var intValue = intField.text;
            var stringValue = stringField.text;

            // All four values go as strings in this fixed order, and empty fields go as empty
            // strings.
            var parameters = new[]
            {
                actionType,
                heroDefinition,
                intValue,
                stringValue
            };
            CheatBackendRequest.SendRequest<BackendUser>("addUserModification", parameters).Then(OnResponseReceived);
        }
        private void OnResponseReceived(BackendUser obj)
        {
            var voToast = new Assets._SuperSpellSaga.Scripts.UISystem.VOs.ToastVO(new Assets._SuperSpellSaga.Scripts.Features.Localization.Entities.FixedLocalizedText("User modification scheduled"));
            GlobalContext.GetSignal<ShowToastSignal>().Dispatch(voToast);
        }
    }
}
