/*
 * Base for scene components that perform an action through Execute.
 */
using UnityEngine;

namespace UnityUtilities.ExecutableAPI
{
    public abstract class AExecutableComponent : MonoBehaviour, IExecutable
    {
        public abstract void Execute();
    }
}
