/*
 * A static holder with one registry per TObjectType, since each closed generic type gets its own
 * static field. Get before Initialize or after Dispose throws NullReferenceException.
 */
using GameUtilities.Communication.Registries.api;

namespace UnityUtilities.Communication.Registries
{
    public class GlobalRegistry<TObjectType>
        where TObjectType: class
    {
        private static IRegistry<TObjectType> registry;

        public static void Initialize(IRegistry<TObjectType> objectRegistry)
        {
            registry = objectRegistry;
        }

        public static T Get<T>()
            where T : class, TObjectType
        {
            return registry.Get<T>();
        }

        public static void Dispose()
        {
            registry = null;
        }
    }
}
