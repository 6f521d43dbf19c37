/*
 * A contract for objects that are told, through BeforePool, that they are about to be put back
 * into a pool.
 */
namespace Assets.GameToolBox.GameUtilities.Pooling.api {
    public interface IPoolable {
        void BeforePool();
    }
}
