/*
 * Creates map rewards on a map slot and checks how a reward's state follows its remaining time,
 * and whether a preview of a later stage is locked.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Xunit;

namespace SuperSpellSaga.Tests.Meta
{
    /// <summary>
    /// Quest progress of a map reward, read from its remaining time.
    /// </summary>
    public class MapRewardTests
    {
        [Fact]
        public void AQuestGoesFromNotStartedOverRunningToFinished()
        {
            // The reward takes the slot as its owner, and the slot gets the reward only through
            // ActiveMapReward.
            var slot = new MapSlot("slot-1", null, 1);
            var quest = new MapReward("quest-1", slot);
            slot.ActiveMapReward = quest;

            Assert.Equal(MapReward.ERewardStates.NotStarted, quest.GetState());
            // Time left above zero reads as running; setting it back to zero then reads as
            // finished, not as not started.
            quest.TimeLeft = 3600;
            Assert.Equal(MapReward.ERewardStates.Running, quest.GetState());
            quest.TimeLeft = 0;
            Assert.Equal(MapReward.ERewardStates.Finished, quest.GetState());
            Assert.Same(slot, quest.Owner);
            Assert.True(slot.HasActiveMapReward());
        }

        [Fact]
        public void OnlyAPreviewOfALaterStageIsLocked()
        {
            var slot = new MapSlot("futureSlot", null, 2);

            Assert.True(new MapReward("futureReward", slot, true).IsLocked);
            Assert.False(new MapReward("reward", slot).IsLocked);
        }
    }
}
