namespace Assets.GameToolBox.GameUtilities.Pooling.impl
{
    /// <summary>
    /// Pool that creates its instances with the default constructor.
    /// </summary>
    public class SimplePool<T> : AObjectPool<T> where T : new()
    {
        public SimplePool(int capacity) : base(capacity)
        {
        }

        protected override T CreateInstance()
        {
            return new T();
        }
    }
}
