using System;
using System.Collections.Generic;
using System.Reflection;

namespace ClassExtensions.Extensions
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// The types of the assembly that derive from or implement T, without T itself.
        /// </summary>
        public static IEnumerable<Type> GetTypesOfBaseType<T>(this Assembly assembly)
        {
            var baseType = typeof(T);
            var result = new List<Type>();
            foreach (var type in assembly.GetTypes())
            {
                if (type != baseType && baseType.IsAssignableFrom(type))
                {
                    result.Add(type);
                }
            }
            return result;
        }
    }
}
