/*
 * Maps a Type key to one instance of TObjectType, with the key taken from the generic argument T
 * at bind time rather than the instance's runtime type. Bind keeps an existing entry unless
 * overrideBinding is true and logs a Unity warning instead. Get logs a warning and returns default
 * when the key is missing. UnBind returns the removed instance, while UnbindAndDispose and
 * ClearBindings also dispose instances that implement IDisposable.
 */
using System;
using System.Collections.Generic;
using GameUtilities.Communication.Registries.api;
using UnityEngine;

namespace GameUtilities.Communication.Registries.impl
{
    /// <summary>
    /// A generic registry for any object type.
    /// </summary>
    public class Registry<TObjectType> : IRegistry<TObjectType>, IDisposable
    {
        private readonly IDictionary<Type, TObjectType> entries;

        public Registry()
        {
            entries = new Dictionary<Type, TObjectType>();
        }

        public void Bind<T>(T instance, bool overrideBinding = false) where T : TObjectType
        {
            // Example: Bind<IFoo>(fooImpl) stores under typeof(IFoo), so Get<IFoo>() finds it and
            // Get<FooImpl>() does not.
            Bind(typeof(T), instance, overrideBinding); 
        }

        public void Bind<T>() where T : TObjectType, new()
        {
            // Calls Bind without overrideBinding, so if T is already bound the new instance is
            // discarded after the warning.
            Bind<T>(new T());
        }
        
        public void Bind(Type mappingType, TObjectType instance, bool overrideBinding = false)
        {
            bool canBindInstance = !entries.ContainsKey(mappingType) || overrideBinding;

            if(canBindInstance)
            {
                // With overrideBinding, the previous instance is replaced without being disposed.
                entries[mappingType] = instance;
            }
            else
            {
                Debug.LogWarning(string.Format("There is already a binding defined for type '{0}'", mappingType.Name));
            }
        }

        public TObjectType UnBind(Type mappingType)
        {
            TObjectType instance;
            // A missing key leaves instance at default, which is returned with no warning.
            bool mappingExists = entries.TryGetValue(mappingType, out instance);

            if (mappingExists)
            {
                entries.Remove(mappingType);
            }

            return instance;
        }

        public TObjectType UnBind<T>() where T : TObjectType
        {
            return UnBind(typeof(T));
        }

        public void UnbindAndDispose(Type mappingType)
        {
            // The as-cast gives null for a missing key or a non-disposable instance, and then
            // nothing is disposed.
            IDisposable disposableInstance = UnBind(mappingType) as IDisposable;
            if (disposableInstance != null)
            {
                disposableInstance.Dispose();
            }
        }

        public void UnbindAndDispose<T>() where T : TObjectType
        {
            UnbindAndDispose(typeof(T));
        }

        public TObjectType Get(Type mappingType)
        {
            TObjectType instance;
            bool hasMapping = entries.TryGetValue(mappingType, out instance);

            if(hasMapping)
            {
                return instance;
            }
            else
            {
                Debug.LogWarning(string.Format("There is no binding for the type '{0}'", mappingType.Name));
                return default(TObjectType);
            }
        }

        public T Get<T>() where T : TObjectType
        {
            // An instance bound through the Type overload under a type it does not implement makes
            // this cast throw InvalidCastException.
            return (T)Get(typeof(T));
        }

        public bool HasBinding<T>() where T : TObjectType
        {
            return entries.ContainsKey(typeof(T));
        }

        public void ClearBindings()
        {
            // Disposable values are disposed before the dictionary is emptied.
            foreach(var instance in entries.Values)
            {
                IDisposable disposableInstance = instance as IDisposable;

                if(disposableInstance != null)
                {
                    disposableInstance.Dispose();
                }
            }

            entries.Clear();
        }

        public void Dispose()
        {
            ClearBindings();
        }

        public IEnumerable<KeyValuePair<Type, TObjectType>> GetBindings()
        {
            // Returns the live dictionary, so later Bind or UnBind calls show through, and
            // changing the registry while enumerating this throws.
            return entries;
        }

        IEnumerable<Type> IRegistry<TObjectType>.GetBindings()
        {
            // Callers going through IRegistry get only the bound types.
            return entries.Keys;
        }

        public T GetBindingByName<T>(string typeName) where T : TObjectType
        {
            foreach(var binding in entries)
            {
                // Compares Type.Name without the namespace, case-sensitive; the first match in
                // enumeration order wins, and no match returns default(T).
                if(binding.Key.Name.Equals(typeName))
                {
                    return (T)binding.Value;
                }
            }
            return default(T);
        }
    }
}
