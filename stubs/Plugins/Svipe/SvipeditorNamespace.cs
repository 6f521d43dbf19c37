// Stand-in for the Svipeditor editor tools: the game names the namespace Svipeditor in a using directive and calls nothing from it;
// this internal type only makes the namespace exist.
namespace Svipeditor
{
    internal static class SvipeditorNamespace
    {
    }
}
