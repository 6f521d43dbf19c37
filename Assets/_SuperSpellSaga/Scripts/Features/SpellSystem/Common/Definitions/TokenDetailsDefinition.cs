/*
 * Produces localized, multi-line descriptions for a token. Each entry's localization key is looked
 * up through the LocalizationService from GlobalContext, and its parameters are filled with
 * string.Format. Text parameters are inserted verbatim, while leveled numeric ones are parsed to
 * int and scaled for the spell level by SpellDefinition.GetCalculatedPower. Entries are joined by
 * line breaks, with none after the last one.
 */
using System;
using System.Text;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
   [CreateAssetMenu(fileName = "TokenDetails_", menuName = "SuperSpellSaga/Tokens/Token Details")]
   public class TokenDetailsDefinition : ASpellDetailsDefinition
   {
      [SerializeField]
      private Sprite icon;

      [SerializeField]
      private Entry[] entries;

      public Entry[] Entries { get { return entries; }}

      /// <summary>
      /// With 3 entries, a line break is added after the first and the second only. Zero entries
      /// give an empty string.
      /// </summary>
      public override string LocalizeMessage(int spellLevel)
      {
         StringBuilder builder = new StringBuilder();
         for (int i = 0; i < entries.Length; i++)
         {
            Entry entry = entries[i];
            BuildEntry(spellLevel, entry, builder);
            if (i < entries.Length - 1)
            {
               builder.AppendLine();
            }
         }

         return builder.ToString();
      }

      public override Sprite Icon { get { return icon; } }

      /// <summary>
      /// The localized text must only reference indices below the parameter count. string.Format
      /// throws a FormatException otherwise.
      /// </summary>
      private void BuildEntry(int spellLevel, Entry entry, StringBuilder builder)
      {
         string localizedText = GlobalContext.GetService<LocalizationService>().GetText(entry.LocaKey);
         object[] parameters = new object[entry.Parameters.Length];
         for (int i = 0; i < entry.Parameters.Length; i++)
         {
            EntryParameter param = entry.Parameters[i];
            parameters[i] = BuildParameter(spellLevel, param);
         }

         localizedText = string.Format(localizedText, parameters);
         builder.Append(localizedText);
      }

      /// <summary>
      /// The default label sits on the Text case, so any unlisted parameter type is inserted as its
      /// raw string.
      /// </summary>
      private object BuildParameter(int spellLevel, EntryParameter parameter)
      {
         switch (parameter.Type)
         {
            default:
            case EParameterTypes.Text:
               return parameter.Value;

            case EParameterTypes.LeveledNumeric:
               int numericValue = ParseNumericValue(parameter.Value);
               // The parsed number is scaled by the spell level. A value that fails to parse
               // arrives here as 0.
               return SpellDefinition.GetCalculatedPower(spellLevel, numericValue);
         }
      }

      /// <summary>
      /// Logs a parse failure as an exception without throwing, and falls back to 0 so the message
      /// is still built.
      /// </summary>
      private int ParseNumericValue(string value)
      {
         if (int.TryParse(value, out int result))
         {
            return result;
         }

         Debug.LogException(new ArgumentException($"Token Value '{value}' can not be parsed to an integer!"));
         return 0;
      }

      [Serializable]
      public class Entry
      {
         public string LocaKey;

         public EntryParameter[] Parameters;
      }

      [Serializable]
      public class EntryParameter
      {
         public EParameterTypes Type;

         public string Value;
      }

      public enum EParameterTypes
      {
         Text,
         LeveledNumeric
      }
   }
}
