/*
 * Config asset that wires localization into the registry by building a LocalizationService from
 * the serialized definition. It then binds the service and initializes it.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using GameUtilities.Communication.Registries.api;
using UnityEngine;
using UnityUtilities.Communication;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization
{
    [CreateAssetMenu(fileName = "Config_Localization", menuName = "SuperSpellSaga/Configuration/Localization Config")]
    public class LocalizationConfig : AConfigDefinition
    {
        [SerializeField]
        private LocalizationDefinition locaDefinition;

        public override void Bind(IBinder binder)
        {
            LocalizationService service = new LocalizationService(locaDefinition);
            // The service is bound before Initialize is called, so it is already registered in the
            // binder when initialization runs.
            binder.BindService(service);

            service.Initialize();
        }
    }
}
