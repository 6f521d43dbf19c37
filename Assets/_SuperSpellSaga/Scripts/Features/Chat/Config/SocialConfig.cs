/*
 * Binds the chat feature. One ChatModel instance is bound as IChatModel and shared by the
 * ChatService, which is initialized before it is bound, and by a CleanUpChatCommand that runs on
 * ApplicationQuitSignal. FriendService and FriendBonusService are bound alongside.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Config
{
	public class SocialConfig : IConfigEntry
	{
		public void Bind(IBinder binder)
		{
			var chatModel = new ChatModel();
			binder.BindModel<IChatModel>(chatModel);

			var chatService = new ChatService(chatModel);
			chatService.Init();
			binder.BindService(chatService);
			binder.BindService(new FriendService());
			binder.BindService(new FriendBonusService());
			
			binder.SignalBinder.BindCommand(GlobalContext.GetSignal<ApplicationQuitSignal>(), new CleanUpChatCommand(chatModel));
		}
	}
}
