/*
 * Describes a localized text as data Unity can serialize: a kind, a value and an optional list of
 * typed parameters. Create turns that data into a runtime ILocalizedText. Because the constructor
 * is private, only the static factories, the nested Builder and deserialization produce instances.
 * GetLocaKeys reports which loca keys a Text definition will look up.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    [Serializable]
    public class LocalizedTextDefinition
    {
        /// <summary>
        /// The kind is serialized as its integer value, so the member order fixes what already
        /// stored data means.
        /// </summary>
        private enum Type
        {
            Empty,
            Text,
            Fixed,
            Number,
        }

        /// <summary>
        /// Shared definition whose HasValue is false and whose Create returns EmptyText.Instance;
        /// Text returns it for null or empty keys.
        /// </summary>
        public static readonly LocalizedTextDefinition Empty;

        /// <summary>
        /// A parameter carries only a kind and a value with no parameters of its own, so just one
        /// level of nesting can be described.
        /// </summary>
        [Serializable]
        private class Parameter
        {
            public Type Type;
            public string Value;
        }

        [SerializeField] 
        private Type type;

        /// <summary>
        /// FormerlySerializedAs lets serialized data stored under the name text load into this
        /// field.
        /// </summary>
        [SerializeField, FormerlySerializedAs("text")]
        private string value;

        [SerializeField]
        private List<Parameter> parameters;

        static LocalizedTextDefinition()
        {
            Empty = new LocalizedTextDefinition
            {
                type = Type.Empty,
            };
        }

        public bool HasValue
        {
            get { return type != Type.Empty; }
        }

        /// <summary>
        /// Private so that instances come only from the factories, the Builder or Unity
        /// deserialization.
        /// </summary>
        private LocalizedTextDefinition()
        {
        }

        /// <summary>
        /// Adds the main key and the key of every Text parameter to the caller's list. Fixed,
        /// Number and Empty values are not keys and are skipped. A definition whose own kind is not
        /// Text adds nothing, even if it has parameters. Duplicates are not filtered out.
        /// </summary>
        public void GetLocaKeys(List<string> container)
        {
            if (type == Type.Text)
            {
                container.Add(value);
                if (parameters != null)
                {
                    foreach (var parameter in parameters)
                    {
                        if (parameter.Type == Type.Text)
                        {
                            container.Add(parameter.Value);
                        }
                    }
                }
            }
        }

        public ILocalizedText Create()
        {
            return Create(type, value, parameters);
        }

        /// <summary>
        /// Maps a kind to its runtime text. For Text, each serialized parameter is first built
        /// through this same method. Empty and unknown kinds fall back to the shared EmptyText.
        /// </summary>
        private static ILocalizedText Create(Type type, string value, List<Parameter> parameters = null)
        {
            switch (type)
            {
                case Type.Empty:
                    return EmptyText.Instance;

                case Type.Text:
                    object[] localizationParameters = null;
                    // With no parameters the array stays null, which LocalizedText treats as a
                    // plain key.
                    if (parameters != null && parameters.Count > 0)
                    {
                        localizationParameters = new object[parameters.Count];
                        for (int i = 0; i < localizationParameters.Length; i++)
                        {
                            var parameter = parameters[i];
                            // Each parameter is created without parameters of its own. The
                            // resulting text objects are localized by LocalizedText only when it
                            // resolves.
                            localizationParameters[i] = Create(parameter.Type, parameter.Value);
                        }
                    }

                    return new LocalizedText(value, localizationParameters);

                case Type.Fixed:
                    return new FixedLocalizedText(value);

                case Type.Number:
                    // A value that fails to parse leaves number at 0, so a bad Number entry
                    // displays as "0".
                    int.TryParse(value, out int number);
                    return new LocalizedNumber(number);

                default:
                    // Covers integer values from serialized data that match no enum member.
                    return EmptyText.Instance;
            }
        }

        public static LocalizedTextDefinition Number(int number)
        {
            return new LocalizedTextDefinition
            {
                type = Type.Number,
                value = number.ToString()
            };
        }

        public static LocalizedTextDefinition Fixed(string text)
        {
            return new LocalizedTextDefinition
            {
                type = Type.Fixed,
                value = text
            };
        }

        /// <summary>
        /// Create a localized text.
        /// </summary>
        /// <param name="locaKey">The loca key.</param>
        /// <returns>A builder to build a the localized text.</returns>
        public static Builder Complex(string locaKey)
        {
            return new Builder(locaKey);
        }

        /// <summary>
        /// Unlike Complex, which keeps any key, a null or empty key here yields the shared Empty
        /// definition.
        /// </summary>
        public static LocalizedTextDefinition Text(string key)
        {
            if (string.IsNullOrEmpty(key))
                return Empty;

            return new LocalizedTextDefinition
            {
                type = Type.Text,
                value = key
            };
        }

        /// <summary>
        /// Mutates one definition across calls, and Build returns that same instance, so adding
        /// parameters after Build also changes the built definition.
        /// </summary>
        public class Builder
        {
            private LocalizedTextDefinition definition;

            public Builder(string key)
            {
                definition = new LocalizedTextDefinition
                {
                    type = Type.Text,
                    value = key
                };
            }

            public Builder AddNumberParameter(int number)
            {
                AddParameter(Type.Number, number.ToString());
                return this;
            }

            public Builder AddTextParameter(string key)
            {
                AddParameter(Type.Text, key);
                return this;
            }

            public Builder AddFixedParameter(string text)
            {
                AddParameter(Type.Fixed, text);
                return this;
            }

            public LocalizedTextDefinition Build()
            {
                return definition;
            }

            private void AddParameter(Type type, string value)
            {
                // The list is created on the first added parameter, so a definition built without
                // parameters keeps a null list.
                if (definition.parameters == null)
                    definition.parameters = new List<Parameter>();
                definition.parameters.Add(new Parameter
                {
                    Type = type,
                    Value = value,
                });
            }
        }
    }
}
