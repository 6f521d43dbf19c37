/*
 * Renders a MatchLog as readable text and sends it to the Unity console, a string, a file, or a
 * file that sets several logs side by side. All outputs go through FormatLog, which hands each
 * line to a callback, so each public method only decides where the lines go. With sharedOnly set,
 * events whose IsShared is false are dropped, and this also changes which turn headers appear.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Data;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers
{
    public class MatchLogPrinter
    {
        public void PrintMatchLog(MatchLog log, bool sharedOnly = false)
        {
            // Each line becomes its own console message.
            FormatLog(log, sharedOnly, Debug.Log);
        }

        public string PrintToString(MatchLog log, bool sharedOnly)
        {
            var builder = new StringBuilder();

            FormatLog(log, sharedOnly, line => builder.AppendLine(line));

            return builder.ToString();
        }

        public void PrintToFile(MatchLog log, bool sharedOnly, string filePath)
        {
            var builder = new StringBuilder();

            FormatLog(log, sharedOnly, line => builder.Append(line).AppendLine());

            File.WriteAllText(filePath, builder.ToString());
        }

        public void PrintToFile(string filePath, bool sharedOnly, IEnumerable<MatchLog> logs)
        {
            // Every log is formatted in full first, to learn the largest line count before the
            // rows are built.
            var logLines = new List<List<string>>();
            var maxLines = 0;

            foreach (var log in logs)
            {
                var lines = new List<string>();
                FormatLog(log, sharedOnly, line => lines.Add(line));

                maxLines = Mathf.Max(maxLines, lines.Count);

                logLines.Add(lines);
            }

            var builder = new StringBuilder();

            for (var iLine = 0; iLine < maxLines; iLine++)
            {
                foreach (var lines in logLines)
                {
                    if (iLine < lines.Count)
                    {
                        // Row iLine joins line iLine of each log, separated by four tabs; a log
                        // with no line at this row adds nothing, not even its separator.
                        builder.Append(lines[iLine]).Append("\t\t\t\t");
                    }
                }
                builder.AppendLine();
            }

            File.WriteAllText(filePath, builder.ToString());
        }


        private void FormatLog(MatchLog log, bool sharedOnly, System.Action<string> logLineHandler)
        {
            logLineHandler($"--- Match Log --- Version: {log.Version}");

            // The player rows are gathered into one string with newlines inside it and handed over
            // as a single line.
            var playerLines = "Players:\n";
            foreach (var logPlayer in log.Players)
            {
                playerLines += $"\t{logPlayer.PlayerIndex} \t {logPlayer.PlayerName} \t {logPlayer.Seed}\n";
            }

            logLineHandler(playerLines);
            logLineHandler("Events:");

            // Starting below any real turn makes the first printed event write a header.
            var currentTurn = -1;

            foreach (var logEntry in log.Events)
            {
                if (!logEntry.Event.IsShared && sharedOnly)
                {
                    continue;
                }

                // Ticks 0 to TICKS_PER_TURN-1 make up turn 1, the next block turn 2, and so on. A
                // header prints only when an event's turn is above the last one printed, so a turn
                // with no printed events gets no header.
                var turn = logEntry.Tick / MatchTypes.TICKS_PER_TURN + 1;
                if (turn > currentTurn)
                {
                    logLineHandler($"{turn}. Turn");
                    currentTurn = turn;
                }
                logLineHandler($"[{logEntry.Tick}, P-{logEntry.PlayerIndex} - rnd {logEntry.RandomizerUsage}] {logEntry.Event.CreateLog()}");
            }

            logLineHandler("---------------------------------------");
        }
    }
}
