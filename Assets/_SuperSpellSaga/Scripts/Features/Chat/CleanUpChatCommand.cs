/*
 * Disposes the chat model passed in at construction when executed, the same step
 * ChatService.Disconnect performs.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat
{
    public class CleanUpChatCommand : ICommand
    {
        private readonly ChatModel chatModel;

        public CleanUpChatCommand(ChatModel chatModel)
        {
            this.chatModel = chatModel;
        }

        public void Execute()
        {
            chatModel.Dispose();
        }
    }
}
