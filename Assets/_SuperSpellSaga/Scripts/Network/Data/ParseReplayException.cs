/*
 * Wraps a failure to parse a match replay in an exception whose message names the match id, the
 * most likely cause and the full match as JSON. CreateMessage checks the match fields in a fixed
 * order and reports the first one that is missing or undefined. Only when every check passes does
 * it fall back to the original exception's message.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    public class ParseReplayException : Exception
    {
        /// <summary>
        /// The constructor is private, so instances come only from Create with the formatted
        /// message.
        /// </summary>
        private ParseReplayException(string message) : base(message)
        {
        }

        public static ParseReplayException Create(BackendMatch match, Exception exception)
        {
            // For a match with no id, the message starts with '' and reads "Id is null". The JSON
            // dump contains the match's serializable fields.
            return new ParseReplayException(string.Format("'{0}': {1}; Data: {2}", match.id, CreateMessage(match, exception), JsonUtility.ToJson(match)));
        }

        private static string CreateMessage(BackendMatch match, Exception originalException)
        {
            // The first failing check wins. Example: a match with an id but an empty version
            // reports "version is null", whatever the original exception said.
            if (string.IsNullOrEmpty(match.id))
            {
                return "Id is null";
            }
            if (string.IsNullOrEmpty(match.version))
            {
                return "version is null";
            }
            if (!Enum.IsDefined(typeof(EMatchTypes), match.matchType))
            {
                return "MatchType not defined: " + match.matchType;
            }
            if (!Enum.IsDefined(typeof(MatchData.EMatchInfoResults), match.matchResult))
            {
                return "MatchResult not defined: " + match.matchResult;
            }
            if (match.playerOne == null)
            {
                return "PlayerOne is not defined";
            }
            if (match.playerTwo == null)
            {
                return "PlayerTwo is not defined";
            }
            if (string.IsNullOrEmpty(match.replay))
            {
                return "Replay is not defined";
            }

            return originalException.Message;
        }
    }
}
