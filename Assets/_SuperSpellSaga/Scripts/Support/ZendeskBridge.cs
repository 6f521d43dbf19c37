/*
 * Unity component that receives result strings in OnZendeskCallback and forwards them to any
 * OnResultReceived subscribers; with none attached the result is dropped.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Support
{

    public class ZendeskBridge : MonoBehaviour
    {

        public event Action<string> OnResultReceived;

        private void OnZendeskCallback(string results)
        {
            OnResultReceived?.Invoke(results);
        }

    }

}
