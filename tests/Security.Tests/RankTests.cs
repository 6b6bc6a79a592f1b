/*
 * Checks the rank lookup against saved XP. With thresholds 0, 100 and 300, XP 150 gives the middle
 * rank as current and the last as next; adding 150 reaches 300, so the top rank becomes current
 * and there is no next rank.
 */
using StealthShooter;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    public class RankTests : TestPrefs
    {
        [Fact]
        public void TheRankIsTheLastOneWhoseReachAfterTheSavedXpHasReached()
        {
            var ranks = new[] { new RankData { ReachAfter = 0 }, new RankData { ReachAfter = 100 }, new RankData { ReachAfter = 300 } };
            var controller = new GameObject("Ranks").AddComponent<RankController>();
            SetField(controller, "_rankDatas", ranks);

            PlayerPrefs.SetInt("Core.PrefsContainer.XP", 150);
            Assert.Same(ranks[1], controller.GetCurrentRankData());
            Assert.Same(ranks[2], controller.GetNextRankData());

            controller.AddXP(150);
            Assert.Equal(300, PlayerPrefs.GetInt("Core.PrefsContainer.XP"));
            Assert.Same(ranks[2], controller.GetCurrentRankData());
            Assert.Null(controller.GetNextRankData());
        }
    }
}
