// Stand-in for I2 Localization: the game names the namespace I2.Loc in a using directive and calls nothing from it;
// this internal type only makes the namespace exist.
namespace I2.Loc
{
    internal static class I2LocNamespace
    {
    }
}
