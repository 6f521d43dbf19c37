// Stand-in for Britevik Utilities: the game names the namespace Britevik.Utilities in a using directive and calls nothing from it;
// this internal type only makes the namespace exist.
namespace Britevik.Utilities
{
    internal static class BritevikUtilitiesNamespace
    {
    }
}
