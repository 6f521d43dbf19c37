/*
 * Binds a currency service built from the currency assets assigned to this config, so those are
 * the only definitions the service can find.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using GameUtilities.Communication.Registries.api;
using UnityEngine;
using UnityUtilities.Communication;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies
{
    [CreateAssetMenu(
        fileName = "Config_Economy",
        menuName = "SuperSpellSaga/Configuration/Economy Config"
    )]
    public class EconomyConfig : AConfigDefinition
    {
        [SerializeField] private CurrencyDefinition[] currencies;
        
        public override void Bind(IBinder binder)
        {
            binder.BindService<CurrencyService>(new CurrencyService(currencies));
        }
    }
}
