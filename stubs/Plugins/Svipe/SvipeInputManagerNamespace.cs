// Stand-in for the Svipe input manager scripts: the game names the namespace Svipe.Scripts.InputManager in a using directive and calls nothing from it;
// this internal type only makes the namespace exist.
namespace Svipe.Scripts.InputManager
{
    internal static class SvipeInputManagerNamespace
    {
    }
}
