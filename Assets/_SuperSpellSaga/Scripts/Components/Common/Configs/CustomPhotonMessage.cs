/*
 * Generic wrapper carrying one payload of type T in a public field.
 */
namespace Assets._SuperSpellSaga.Scripts.Components.Common.Configs
{
    public class CustomPhotonMessage<T>
    {
        public T Message;

        /// <summary>
        /// Leaves Message at default(T) until it is assigned.
        /// </summary>
        public CustomPhotonMessage()
        {
        }

        public CustomPhotonMessage(T message)
        {
            Message = message;
        }
    }
}
