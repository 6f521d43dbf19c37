using System;
using System.Collections.Generic;

namespace GameUtilities.Communication.Registries.api
{
    /// <summary>
    /// Looks up one instance per type.
    /// </summary>
    public interface IRegistry<TObjectType>
    {
        T Get<T>() where T : TObjectType;

        IEnumerable<Type> GetBindings();
    }
}
