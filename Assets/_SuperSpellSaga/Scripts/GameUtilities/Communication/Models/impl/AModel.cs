/*
 * Base model whose Dispose does nothing until a subclass overrides it.
 */
using GameUtilities.Communication.Models.api;

namespace GameUtilities.Communication.Models.impl {
    public abstract class AModel : IModel {
        public virtual void Dispose() {
        }
    }
}
