/*
 * Editor test component that resolves language codes through a LanguageProvider and logs each
 * result. It builds the provider from the assigned localization definition. It tests the device's
 * language first and then every entry of CodesToTest in order.
 */
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization
{
    public class LocaTester : MonoBehaviour
    {
        public LocalizationDefinition Definition;
        public string[] CodesToTest;

        [ExposeToEditor("Unit test", true, true)]
        public void ExecuteUnitTest()
        {
            var provider = new LanguageProvider(Definition.DefaultLanguage, Definition.Languages);
            Debug.Log("--- UNIT TEST ---");

            Debug.Log("System language:");
            // Checks the code PreciseLocale reports for the device, so the result depends on the
            // machine running the test.
            TestCode(provider, PreciseLocale.GetLanguageID());
            
            Debug.Log("---");
            foreach (var toTest in CodesToTest)
            {
                TestCode(provider, toTest);
            }

            Debug.Log("--- TEST FINISHED ---");
        }

        private void TestCode(LanguageProvider provider, string code)
        {
            var found = provider.GetLanguage(code);
            // Logs the input code, the resolved definition's name and its language name.
            Debug.LogFormat("{0} -> {1} - {2}", code, found.name, found.LanguageName);
        }
    }
}
