/*
 * Declares an attribute that can be placed once on a method and is inherited by overrides. Its
 * constructor copies an optional name, runtime and editor flags, and a group into read-only
 * fields.
 */
using System;

namespace Packages.Syrarel.Runtime.Attributes
{
    [AttributeUsage(
        AttributeTargets.Method,
        AllowMultiple = false,
        Inherited = true)]
    public class ExposeToEditorAttribute : Attribute
    {
        public readonly string FunctionName;
        public readonly bool SupportsRuntime;
        public readonly bool SupportsEditor;
        public readonly string Group;

        /// <summary>
        /// Every argument is optional. With none given, FunctionName and Group stay null,
        /// SupportsRuntime is true and SupportsEditor is false.
        /// </summary>
        public ExposeToEditorAttribute(string functionName = null,
                                    bool supportsRuntime = true,
                                    bool supportsEditor = false,
                                    string group = null)
        {
            FunctionName = functionName;
            SupportsRuntime = supportsRuntime;
            SupportsEditor = supportsEditor;
            Group = group;
        }
    }
}
