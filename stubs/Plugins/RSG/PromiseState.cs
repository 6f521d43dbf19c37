// Stand-in for RSG C# Promises: the state a promise is in.
namespace RSG
{
    public enum PromiseState
    {
        Pending,
        Rejected,
        Resolved
    }
}
