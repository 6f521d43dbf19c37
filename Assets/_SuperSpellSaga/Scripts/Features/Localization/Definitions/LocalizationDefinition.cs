/*
 * The root localization asset. It references the default language, the language list, the custom
 * tag asset and the font id lookup. TagIdentifier and CustomLocaTags forward to the referenced
 * CustomTagDefinition, so that asset must be assigned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions
{
	[CreateAssetMenu(fileName = "LocalizationDefinition", menuName = "SuperSpellSaga/Loca/Localization Definition")]
	public class LocalizationDefinition : ScriptableObject
	{
		[SerializeField] private LanguageDefinition defaultLanguage;
		[SerializeField] private List<LanguageDefinition> languages;
		[SerializeField] private CustomTagDefinition customLocaTags;
		[SerializeField] private FontIdLookUpDefinition fontLookUp;

		public LanguageDefinition DefaultLanguage
		{
			get { return defaultLanguage; }
		}

		public List<LanguageDefinition> Languages
		{
			get { return languages; }
		}

		public string TagIdentifier
		{
			// Not stored here. This is read from the CustomTagDefinition on every access.
			get { return customLocaTags.CustomTagIdenfitier; }
		}
		
		public List<CustomTag> CustomLocaTags
		{
			// The CustomTagDefinition's own list. Editing it edits that asset.
			get { return customLocaTags.CustomTags; }
		}

		public FontIdLookUpDefinition FontLookUp
		{
			get { return fontLookUp; }
		}
	}
}
