/*
 * A DebugToggle subclass with no members of its own.
 */
using Assets._SuperSpellSaga.Scripts.Features.Debugging.Views;
using Packages.Syrarel.Runtime.Attributes;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match
{
	public class SuddenDeathToggle : DebugToggle
	{
	}
}
