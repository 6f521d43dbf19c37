/*
 * Chains disposables: an existing CompositeDisposable gets the attachment added to it, while
 * anything else is first wrapped in a new composite together with the attachment.
 */
using System;
using GameUtilities.Common.Disposables;

namespace GameUtilities.Extensions
{
	public static class IDisposableExtensions
	{
		public static IDisposable Attach(this IDisposable disposable, IDisposable attachment)
		{
			var composite = disposable as CompositeDisposable;

			if (composite == null)
			{
				composite = new CompositeDisposable();
				composite.Attach(disposable);
			}

			composite.Attach(attachment);

			return composite;
		}
	}
}
