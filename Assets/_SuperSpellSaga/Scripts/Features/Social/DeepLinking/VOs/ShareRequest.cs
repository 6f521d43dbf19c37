/*
 * Describes an outgoing share: a kind key, localized subject and message, and an ordered list of
 * link parameters filled through SetParameter.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.VOs
{
	public class ShareRequest
	{
		public string RequestKey { get; set; }
		
		public ILocalizedText Subject { get; set; }
		
		public ILocalizedText Message { get; set; }
		
		public readonly List<KeyValuePair<string, string>> Parameters;

		public ShareRequest()
		{
			Parameters = new List<KeyValuePair<string, string>>();
		}

		/// <summary>
		/// Appends without replacing, so setting the same key twice keeps both entries in order.
		/// </summary>
		public void SetParameter(string key, string value)
		{
			Parameters.Add(new KeyValuePair<string, string>(key, value));
		}
	}
}
