namespace GameUtilities.Communication.Models.api
{
    /// <summary>
    /// Marks state objects that a context binds into the model registry.
    /// </summary>
    public interface IModel
    {
    }
}
