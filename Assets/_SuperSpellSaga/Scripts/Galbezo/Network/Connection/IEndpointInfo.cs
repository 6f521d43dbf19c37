namespace Galbezo.Network.Connection
{
    /// <summary>
    /// The base address that request paths are appended to.
    /// </summary>
    public interface IEndpointInfo
    {
        string Endpoint { get; }
    }
}
