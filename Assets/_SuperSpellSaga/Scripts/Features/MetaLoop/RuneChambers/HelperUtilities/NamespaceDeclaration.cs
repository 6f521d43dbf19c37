// The first commit's files name this namespace in using directives (one of them as an alias that
// is never used); declaring it lets those directives resolve.
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.RuneChambers.HelperUtilities
{
}
