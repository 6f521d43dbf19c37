// The first commit's files name this namespace in using directives; declaring it lets those
// directives resolve.
namespace GameUtilities.Utils
{
}
