/*
 * Attaches metadata to a method: an optional function name, a group, and whether the method may be
 * used at runtime, in the editor or both. Only one instance is allowed per method, and overrides
 * inherit it.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Debugging
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ExposeToEditorAttribute : Attribute
    {
        public readonly string FunctionName;
        public readonly bool SupportsRuntime;
        public readonly bool SupportsEditor;
        public readonly string Group;

        /// <summary>
        /// Defaults are runtime on and editor off; the name and group stay null unless given.
        /// </summary>
        public ExposeToEditorAttribute(string functionName = null, bool supportsRuntime = true, bool supportsEditor = false, string group = null)
        {
            FunctionName = functionName;
            SupportsRuntime = supportsRuntime;
            SupportsEditor = supportsEditor;
            Group = group;
        }
    }
}
