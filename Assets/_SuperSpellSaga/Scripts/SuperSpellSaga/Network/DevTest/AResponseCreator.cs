namespace SuperSpellSaga.Network.DevTest
{
    /// <summary>
    /// Builds a reply on the client for a request body, for testing without a backend.
    /// </summary>
    public abstract class AResponseCreator<TRequest>
    {
        public abstract object CreateResponse(TRequest request);
    }
}
