// Stand-in for the Unity engine: namespace root.
namespace UnityEngine { }
