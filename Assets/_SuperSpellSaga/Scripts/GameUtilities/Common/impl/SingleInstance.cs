/*
 * Lazily creates one shared T on first Get; Dispose only drops the reference, so the next Get
 * builds a new one.
 */
namespace GameUtilities.Common.impl {
    public static class SingleInstance<T> where T : new() {
        private static T instance;

        public static T Get() {
            if (instance == null) {
                instance = new T();
            }

            return instance;
        }

        public static void Dispose() {
            instance = default(T);
        }
    }
}
