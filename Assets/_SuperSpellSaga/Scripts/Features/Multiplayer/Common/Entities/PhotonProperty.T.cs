/*
 * Tracks one value stored under a Photon custom-property key and whether it changed since it was
 * last written into a property Hashtable. UpdateValue marks real changes, ApplyToProperties writes
 * the value only when it is marked or forced, and ParseFromProperties loads a value without
 * marking it, so received values are not written back out.
 */
using ExitGames.Client.Photon;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Entities
{
    public class PhotonProperty<T>
    {
        public readonly string Key;
        public T Value { get; private set; }

        /// <summary>
        /// Starts true so the first ApplyToProperties writes the initial value.
        /// </summary>
        private bool propertyChanged = true;

        public PhotonProperty(string key, T initialValue)
        {
            Key = key;

            Value = initialValue;
        }

        public void UpdateValue(T value)
        {
            if (!Equals(value, Value))
            {
                propertyChanged = true;
                Value = value;
            }
        }

        public void ApplyToProperties(Hashtable properties, bool forceUpdate)
        {
            if (forceUpdate || propertyChanged)
            {
                properties[Key] = Value;

                propertyChanged = false;
            }
        }

        public bool ParseFromProperties(Hashtable properties)
        {
            if (properties.TryGetValue(Key, out object outValue))
            {
                Value = (T) outValue;
                return true;
            }

            return false;
        }

        public static implicit operator T(PhotonProperty<T> property)
        {
            return property.Value;
        }
    }
}
