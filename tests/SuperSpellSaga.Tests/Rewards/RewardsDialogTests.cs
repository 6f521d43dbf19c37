/*
 * Drives the game through a returning player's run by tapping scene objects at their hierarchy
 * paths and waiting on conditions over whichever dialogs are open. The `Open` helper supplies
 * those conditions.
 */
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Rewards
{
    /// <summary>
    /// The rewards dialog of a bought package, from the player's start: its intro's book opens on a
    /// tap, the reward shows, taps step through it and the dialog closes, the main dialog in front again.
    /// </summary>
    [Collection("GlobalContext")]
    public class RewardsDialogTests
    {
        private const string Main = "DialogController/MainDialog(Clone)/";
        private const string Widget = "DialogController/RewardsDialog(Clone)/rewardWidgetContainer/SpellPointsRewardWidget(Clone)";

        [Fact]
        public void ABoughtPackagesRewardShowsAndTheDialogClosesByTaps()
        {
            // The account is given 15 hard currency before the run starts. The using block
            // disposes the run whether the test passes or throws.
            using (PlayerRun run = PlayerRun.Returning("rewards", account => account["hardCurrency"] = 15))
            {
                run.AcceptAgreement();
                // The null check comes first so that `IsForeground` is only read on a main dialog
                // that is actually open.
                Frames.RunUntil(() => Open<MainDialog>() != null && Open<MainDialog>().IsForeground, "The main dialog did not open.");
                Frames.Tap(Main + "tabBar/TabButton(Clone)");
                Frames.Tap(Main + "tabView/content/ShopTab(Clone)/categories3/availableUIPacks0/Button");
                Frames.Tap("DialogController/ShopSpellbookDetailsDialog(Clone)/buyButton");
                Frames.RunUntil(() => Open<RewardsDialog>() != null, "The rewards dialog did not open.");

                Frames.Tap("DialogController/RewardsDialog(Clone)/introContainer/SpellbookRewardIntro(Clone)/continueOverlay");
                // The same widget path is tapped twice. The final wait expects these taps to be
                // enough to step through the reward and close the dialog.
                Frames.Tap(Widget);
                Frames.Tap(Widget);

                Frames.RunUntil(() => Open<RewardsDialog>() == null && Open<MainDialog>().IsForeground, "The rewards dialog did not close.");
            }
        }

        private static T Open<T>() where T : ADialog
        {
            // Passing true includes inactive objects in the search, and filtering on `IsOpen`
            // skips dialogs that are still in the scene but closed. The result is null when no
            // dialog of the type is open.
            return Object.FindObjectsOfType<T>(true).FirstOrDefault(dialog => dialog.IsOpen);
        }
    }
}
