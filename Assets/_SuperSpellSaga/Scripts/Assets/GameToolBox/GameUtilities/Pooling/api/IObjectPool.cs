/*
 * A contract for a pool of TObjectType instances: Get hands out an instance, and Pool takes one
 * back for reuse.
 */
namespace Assets.GameToolBox.GameUtilities.Pooling.api {
    public interface IObjectPool<TObjectType> {
        TObjectType Get();
        void Pool(TObjectType instance);
    }
}
