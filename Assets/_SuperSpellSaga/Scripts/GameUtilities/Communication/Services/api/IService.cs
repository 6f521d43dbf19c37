namespace GameUtilities.Communication.Services.api
{
    /// <summary>
    /// Marks objects that a context binds into the service registry.
    /// </summary>
    public interface IService
    {
    }
}
