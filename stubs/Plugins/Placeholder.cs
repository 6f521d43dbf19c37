// Stand-ins for outside SDKs: namespace root.
namespace Plugins { }
