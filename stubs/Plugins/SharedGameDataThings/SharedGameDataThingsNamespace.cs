// Stand-in for the SharedGameDataThings package: the game names the namespace SharedGameDataThings in a using directive and calls nothing from it;
// this internal type only makes the namespace exist.
namespace SharedGameDataThings
{
    internal static class SharedGameDataThingsNamespace
    {
    }
}
