/*
 * Wraps a struct in a class so several holders share and update one value; conversion to T copies
 * it out, conversion from T makes a new wrapper.
 */
namespace GameUtilities.Common.impl {
    /// <summary>
    /// Wrapper for a value type
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class StructReference<T> where T : struct {
        private T value;

        public static implicit operator T(StructReference<T> reference) {
            return reference.GetValue();
        }

        public static implicit operator StructReference<T>(T value) {
            return new StructReference<T>(value);
        }

        public StructReference(T value) {
            this.value = value;
        }
        
        public void SetValue(T value) {
            this.value = value;
        }

        public T GetValue() {
            return value;
        }
    }
}
