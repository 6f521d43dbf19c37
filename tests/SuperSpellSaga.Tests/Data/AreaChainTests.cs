using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Xunit;

namespace SuperSpellSaga.Tests.Data
{
    /// <summary>
    /// The data's area chain as the database walks it: it ends, and it reaches the area indices
    /// that unlock clans (2) and unlock tokens (3).
    /// </summary>
    [Collection("GlobalContext")]
    public class AreaChainTests
    {
        [Fact]
        public void TheAreaChainEndsAndReachesTheFeatureUnlockIndices()
        {
            GameDatabase database = GameData.Asset<GameDatabase>("GameDatabase");
            int index = 0;
            for (AreaDefinition area = database.FirstArea; area != null; area = area.NextArea)
            {
                Assert.NotEqual(0, (int)area.Id);
                Assert.Same(area, database.GetAreaDefinition(area.Id));
                Assert.Equal(index++, (int)database.GetAreaIndex(area.Id));
                Assert.Same(area.Stages[0], database.GetStageDefinition(area.Stages[0].Id));
            }

            Assert.True(index > 3);
            Assert.Null(database.GetAreaDefinition(-1));
            Assert.Same(database.UserSetup.StartArea, database.FirstArea);
        }
    }
}
