using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.ResultWidgets;
using UnityEngine;

namespace SuperSpellSaga.Tests.Results
{
    /// <summary>
    /// The taps that end a rewarded match's result, by the player's paths: the victory steps from
    /// its banner to its map progress, its chest, then ends, a tap each once it asks for one (its
    /// continue overlay shows); the defeat ends on a tap once its sequence waits for it (its continue
    /// overlay shows; the area boss's simple defeat on its click area); a draw ends on the simple widget's click area.
    /// </summary>
    internal static class ResultTaps
    {
        public const string Container = "MatchUI/DialogController/MatchResultDialog(Clone)/widgetContainer/";
        public const string Victory = Container + "PvPVictory(Clone)";
        public const string Defeat = Container + "PvPDefeat(Clone)";
        public const string SimpleDefeat = Container + "Defeat(Clone)/clickArea";

        public static void End(MatchResultVO result)
        {
            if (result.IsDraw)
            {
                Frames.Tap(Container + "Draw(Clone)/clickArea");
            }
            else if (result.Winner.IsLocalPlayer)
            {
                EndVictory();
            }
            else
            {
                EndDefeat();
            }
        }

        /// <summary>The victory's three taps: past its banner, its map progress and its chest.</summary>
        public static void EndVictory()
        {
            Step();
            Step();
            Step();
        }

        /// <summary>The victory's next step, once its continue overlay asks for a tap.</summary>
        public static void Step()
        {
            Frames.RunUntil(() => Taps.Find(Victory) != null && Taps.Find(Victory).GetComponentInChildren<ContinueOverlay>() != null, "The victory asked for no tap.");
            Frames.Tap(Victory);
        }

        /// <summary>
        /// The defeat's tap: the simple defeat's (the area boss's) on its click area, the PvP defeat's
        /// once its sequence has run to its continue state and its continue overlay shows.
        /// </summary>
        public static void EndDefeat()
        {
            Frames.RunUntil(() => Taps.Find(SimpleDefeat) != null || Object.FindObjectOfType<PvPDefeatSequencer>() != null, "No defeat.");
            if (Taps.Find(SimpleDefeat) != null)
            {
                Frames.Tap(SimpleDefeat);
                return;
            }
            PvPDefeatSequencer sequencer = Object.FindObjectOfType<PvPDefeatSequencer>();
            Animator animator = Object.FindObjectOfType<PvPDefeatAnimator>().Animator;
            Frames.RunUntil(() => !sequencer.IsRunning && animator.GetCurrentAnimatorStateInfo(0).shortNameHash == PvPDefeatAnimator.States.ShowContinue
                && Taps.Find(Defeat).GetComponentInChildren<ContinueOverlay>() != null, "The defeat did not wait for a tap.");
            Frames.Tap(Defeat);
        }
    }
}
