/*
 * Collects types from each loaded assembly through ClassExtensions' GetTypesOfBaseType<T>, keeps
 * those the predicate accepts, and returns them sorted by simple Name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ClassExtensions.Extensions;
namespace GameUtilities.Types {
	public static class AssemblyHelper {
		public static IEnumerable<Type> GetTypesOfBaseType<T>(Func<Type, bool> checkPredicate) {
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			var collectedTypes = new List<Type>();
			foreach(var assembly in assemblies) {
				// An assembly that throws during the scan is skipped, but any types it added
				// before the throw stay in the list.
				try {
					foreach(var type in ClassExtensions.Extensions.AssemblyExtensions.GetTypesOfBaseType<T>(assembly)) {
						if(checkPredicate.Invoke(type)) {
							collectedTypes.Add(type);
						}
					}
				}catch {
				}
			}
			
			collectedTypes.Sort((typeA, typeB) => typeA.Name.CompareTo(typeB.Name));
			return collectedTypes;
		}

		public static IEnumerable<Type> GetTypesOfBaseType<T>() {
			return GetTypesOfBaseType<T>((type) => true);
		}
	}
}
