using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Services;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Service;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    /// <summary>
    /// Registers the store, the shop package and shop UI services and the buy command. The store
    /// lists its packages once the user is loaded, before the shop package service builds its lists
    /// from them.
    /// </summary>
    public class ShopConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            var shopService = new UnityShopService();
            binder.BindService<IShopService>(shopService);

            GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(user => shopService.Init(UnityShopService.GetAllIAPPackages()));

            binder.BindService<ShopPackageService>(new ShopPackageService());
            binder.BindService<ShopUIService>(new ShopUIService());

            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<BuyShopPackageSignal>(), new BuyShopPackageCommand());
        }
    }
}
