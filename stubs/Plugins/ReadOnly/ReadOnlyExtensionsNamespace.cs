// Stand-in for the ReadOnly attribute package: the game names the namespace ReadOnly.Scripts.Extensions in a using directive and calls nothing from it;
// this internal type only makes the namespace exist.
namespace ReadOnly.Scripts.Extensions
{
    internal static class ReadOnlyExtensionsNamespace
    {
    }
}
