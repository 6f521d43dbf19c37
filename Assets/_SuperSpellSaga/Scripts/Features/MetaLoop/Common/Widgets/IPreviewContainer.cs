namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    /// <summary>
    /// A visual that shows one entry of a ring list as a preview.
    /// </summary>
    public interface IPreviewContainer<T>
    {
        void Preview(T data);
    }
}
