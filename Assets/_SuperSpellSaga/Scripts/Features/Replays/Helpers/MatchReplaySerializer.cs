/*
 * Converts a MatchReplay to and from a binary stream. Serialize checks the required fields, writes
 * the scalar fields in a fixed order and then writes the action, player and emote sequences.
 * Deserialize reads them back in that same order into a new MatchReplay through its setters. The
 * three sequence serializers are built once in the constructor and shared by both directions. The
 * stream stays readable only while both methods keep the same field order and types.
 */
using System;
using System.IO;
using UnityUtilities.Persistence.Serializers.api;
using UnityUtilities.Persistence.Serializers.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.Helpers
{
    public class MatchReplaySerializer : ISerializer<MatchReplay>
    {
        private readonly IEnumerableSerializer<string> actionSerializer;
        private readonly IEnumerableSerializer<ReplayPlayerProfile> profileSerializer;
        private readonly IEnumerableSerializer<ReplayEmote> emoteSerializer;

        public MatchReplaySerializer()
        {
            // Actions go through BinaryWriter.Write(string), which writes a length prefix, so
            // ReadString can tell where each action ends.
            DelegatedSerializer<string>.SerializeDelegate serializeDelegate =
                (writer, value) => { writer.Write(value); };
            DelegatedSerializer<string>.DeserializeDelegate deserializeDelegate = reader => reader.ReadString();

            actionSerializer =
                new IEnumerableSerializer<string>(new DelegatedSerializer<string>(serializeDelegate,
                    deserializeDelegate));

            emoteSerializer = new IEnumerableSerializer<ReplayEmote>(new ReplayEmoteSerializer());
            profileSerializer = new IEnumerableSerializer<ReplayPlayerProfile>(new ReplayPlayerProfile.Serializer());
        }

        public void Serialize(BinaryWriter writer, MatchReplay value)
        {
            // Id, Version and ArenaAssetPath must be non-empty and the action list non-null; an
            // empty string throws just like null, before anything is written.
            if (string.IsNullOrEmpty(value.Id))
            {
                throw new Exception("Id is null!");
            }

            if (string.IsNullOrEmpty(value.Version))
            {
                throw new Exception("Version is null!");
            }

            if (string.IsNullOrEmpty(value.ArenaAssetPath))
            {
                throw new Exception("ArenaAssetPath is null!");
            }

            if (value.ActionDataList == null)
            {
                throw new Exception("ActionDataList is null!");
            }

            writer.Write(value.Id);
            writer.Write(value.Version);
            // Deserialize assumes CreationTimestamp is an 8-byte integer, GameModeId,
            // MatchEndTick, SuddenDeathTick and DrawTick are 4-byte integers, and MatchDuration is
            // a 4-byte float; changing any of these types shifts every later field.
            writer.Write(value.CreationTimestamp);
            writer.Write(value.GameModeId);
            writer.Write(value.ArenaAssetPath);
            writer.Write(value.MatchEndTick);
            writer.Write(value.MatchDuration);
            writer.Write(value.SuddenDeathTick);
            writer.Write(value.DrawTick);
            
            actionSerializer.Serialize(writer, value.ActionDataList);
            profileSerializer.Serialize(writer, value.GetPlayers());
            emoteSerializer.Serialize(writer, value.Emotes);
        }

        public MatchReplay Deserialize(BinaryReader reader)
        {
            var replay = new MatchReplay();
            replay.SetId(reader.ReadString());
            replay.SetVersion(reader.ReadString());
            replay.SetCreationTime(reader.ReadInt64());
            replay.SetGameMode(reader.ReadInt32());
            replay.SetArena(reader.ReadString());
            var endTick = reader.ReadInt32();
            var duration = reader.ReadSingle();
            replay.SetDuration(endTick, duration);
            replay.SuddenDeathTick = reader.ReadInt32();
            replay.DrawTick = reader.ReadInt32();
            replay.SetActions(actionSerializer.Deserialize(reader));
            replay.SetPlayers(profileSerializer.Deserialize(reader));
            replay.SetEmotes(emoteSerializer.Deserialize(reader));
            
            return replay;
        }
    }
}
