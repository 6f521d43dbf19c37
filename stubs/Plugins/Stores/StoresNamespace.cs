// Stand-in for the Stores plugin: the game names the namespace Stores in a using directive and calls nothing from it;
// this internal type only makes the namespace exist.
namespace Stores
{
    internal static class StoresNamespace
    {
    }
}
