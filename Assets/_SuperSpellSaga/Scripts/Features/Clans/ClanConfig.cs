/*
 * Wires the clan feature into the game. It registers Photon serializers for the clan log and clan
 * update message types and binds four clan services. It binds two commands to global signals and
 * registers the CLANS feature as locked behind an area barrier. One ClanService instance is shared
 * by ClanUpdateService and ShowClanDetailsCommand, so both work on the same clan state.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Barriers;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans
{
    public class ClanConfig : IConfigEntry
    {
        public void Bind(IBinder binder) {
            PhotonSerializer.RegisterType<ClanLogMessage>(new ClanLogMessageSerializer());
            PhotonSerializer.RegisterType<ClanUpdateMessage>(new ClanUpdateSerializer());

            // Kept in a local so that the bound service and the instances handed to
            // ClanUpdateService and ShowClanDetailsCommand are the same object.
            var clanService = new ClanService();
            binder.BindService(clanService);
            binder.BindService(new ClanChatService());
            binder.BindService(new ClanUpdateService(clanService));
            binder.BindService(new UserProgressClanService());

            var updateUserClanMemberCommand = new UpdateUserClanMemberCommand();
            // The command runs with no parameter each time UserUpdatedSignal fires. The signal is
            // fetched from GlobalContext and cast to its concrete type.
            binder.SignalBinder.BindParameterlessCommand<Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs.User>((UserUpdatedSignal)GlobalContext.GetSignal<UserUpdatedSignal>(), updateUserClanMemberCommand);

            binder.SignalBinder.BindCommand((ShowClanDetailsSignal) GlobalContext.GetSignal<ShowClanDetailsSignal>(), new ShowClanDetailsCommand(clanService));

            // FeatureService is read from GlobalContext here, so it has to be available before
            // this Bind runs. The barrier is built with the value 2.
            GlobalContext.GetService<FeatureService>().RegisterFeature(EFeatures.CLANS, EFeatureStatus.LOCKED, new AreaFeatureBarrier(2));
        }
    }
}
