/*
 * Base for ScriptableObject assets that perform an action through Execute.
 */
using UnityEngine;

namespace UnityUtilities.ExecutableAPI
{
    public abstract class AExecutableScriptableObject : ScriptableObject, IExecutable
    {
        public abstract void Execute();
    }
}
