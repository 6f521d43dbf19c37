/*
 * Exception that folds a failed assertion's label and captured stack trace into one message, such
 * as "Assertion failed for: hero at <trace>".
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Assertitions
{
	public class AssertionException : Exception
	{
		public AssertionException(string label, string stackTrace) : base(CreateMessage(label, stackTrace))
		{
		}

		private static string CreateMessage(string label, string stackTrace)
		{
			return string.Format("Assertion failed for: {0} at {1}", label, stackTrace);
		}
	}
}
