/*
 * Holds the tutorial version and the set of finished tutorial keys. Its binary serializer writes
 * the version, then the key count, then each key, and reads them back in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs
{
    [Serializable]
    public class GameTutorialProgressVO
    {
        public string TutorialVersion;
        public readonly HashSet<string> FinishedTutorialKeys;
        
        public GameTutorialProgressVO ()
        {
            FinishedTutorialKeys = new HashSet<string>();
        }
			
        public class Serializer : ISerializer<GameTutorialProgressVO>
        {
            public void Serialize (BinaryWriter writer, GameTutorialProgressVO value)
            {
                // BinaryWriter.Write(string) throws on null, so TutorialVersion must be set before
                // serializing.
                writer.Write(value.TutorialVersion);
                writer.Write(value.FinishedTutorialKeys.Count);
                foreach (var tutorialEntry in value.FinishedTutorialKeys)
                {
                    writer.Write(tutorialEntry);
                }
            }

            public GameTutorialProgressVO Deserialize (BinaryReader reader)
            {
                var result = new GameTutorialProgressVO();
                result.TutorialVersion = reader.ReadString();
                // Reads mirror the write order; a count of 2 reads two strings. Duplicate keys in
                // the stream collapse into one set entry.
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    result.FinishedTutorialKeys.Add(reader.ReadString());
                }
                return result;
            }
        }
    }
}
