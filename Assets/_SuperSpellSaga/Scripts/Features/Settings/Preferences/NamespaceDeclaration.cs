// The first commit's files name this namespace in using directives; declaring it lets those
// directives resolve.
namespace Assets._SuperSpellSaga.Scripts.Features.Settings.Preferences
{
}
