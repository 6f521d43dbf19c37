/*
 * Parses a deep-link URI into a path without its leading slash and a map of raw query values.
 * Values are unescaped only when read through GetParameter. For example,
 * ".../add_friend?tag=AB&token=x%20y" gives Path "add_friend" and GetParameter("token") returns "x
 * y".
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking
{
	public class Query
	{
		private readonly Dictionary<string, string> parameters;

		public string Path { get; private set; }

		public Query(Uri uri)
		{
			Path = uri.AbsolutePath.Remove(0, 1);

			// Drops the leading '?'. An empty query splits into one empty string, and the check
			// below skips it, leaving no parameters.
			var splittedQuery = (uri.Query.Length > 0 ? uri.Query.Remove(0, 1) : uri.Query).Split('&');
			parameters = new Dictionary<string, string>(splittedQuery.Length);

			if (splittedQuery.Length > 0 && !string.IsNullOrEmpty(splittedQuery[0]))
			{
				foreach (var parameter in splittedQuery)
				{
					var items = parameter.Split('=');
					// A repeated name overwrites the earlier entry, so the last occurrence wins.
					parameters[items[0]] = items[1];
				}
			}
		}

		public bool HasParameter(string parameterName)
		{
			return parameters.ContainsKey(parameterName);
		}

		public bool HasParameters(params string[] parameterNames)
		{
			foreach (var parameterName in parameterNames)
			{
				if (!parameters.ContainsKey(parameterName))
				{
					return false;
				}
			}

			return true;
		}

		public string GetParameter(string parameterName)
		{
			string parameter = null;

			// An absent name returns null rather than an empty string.
			if (parameters.TryGetValue(parameterName, out parameter))
			{
				parameter = Uri.UnescapeDataString(parameter);
			}
			
			return parameter;
		}

		public override string ToString()
		{
			var str = new StringBuilder(Path);
			str.Append(" - ");

			if (parameters.Count == 0)
			{
				str.Append("No parameters");
			}
			else
			{
				// Values are printed still escaped, and each entry is followed by ", ".
				foreach (var entry in parameters)
				{
					str.Append(entry.Key).Append(" = ").Append(entry.Value).Append(", ");
				}
			}

			return str.ToString();
		}
	}
}
