namespace UnityUtilities.UI.api
{
    /// <summary>
    /// Shows a piece of data.
    /// </summary>
    public interface IRenderer<T>
    {
        void SetData(T data);
    }
}
