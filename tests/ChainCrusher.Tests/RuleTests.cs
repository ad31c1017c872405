/*
 * Checks GameInfo's score and chain rules on the GameInfo and Award of a booted game. The first
 * part runs in trial mode; trial mode is then turned off for the award check, and finally puts it
 * back on so later tests still start in trial.
 */
using Microsoft.Xna.Framework.GamerServices;
using jalvator.game;
using Xunit;

namespace ChainCrusher.Tests
{
    // GameInfo's score rules, on the game's own GameInfo and Award
    public class RuleTests
    {
        [Fact]
        public void ChainScoreCapsAndUnlocks()
        {
            using (GameRunner g = new GameRunner())
            {
                g.Frames(1);
                GameInfo inf = g.Get<GameInfo>("gameinfo");
                inf.score = 0;
                // The test expects 1 from a chain of 0 and 100 from a chain of 9, so the score
                // goes from 0 to 101.
                Assert.Equal(1, inf.addScoreChain(0));
                Assert.Equal(100, inf.addScoreChain(9));
                Assert.Equal(101, inf.score);
                inf.addScore(GameInfo.SCORE_MAX);
                // Adding SCORE_MAX on top of 101 caps the score at SCORE_MAX rather than going
                // past it.
                Assert.Equal(GameInfo.SCORE_MAX, inf.score);

                inf.setChain(10);                               // trial: no award
                Assert.Equal(10, inf.chain);
                Assert.False(inf.award.checkUnlock(Award.ItemNo.MAXCHAIN1));
                inf.setChain(5);
                Assert.Equal(10, inf.chain);                    // the best chain stays
                inf.setChain(500);
                // A chain of 500 is capped at CHAIN_MAX.
                Assert.Equal(GameInfo.CHAIN_MAX, inf.chain);

                Guide.SimulateTrialMode = false;                // behind the trial check: paid
                try
                {
                    // One frame for the game to see trial mode off, after which appType reads
                    // FULL.
                    g.Frames(1);
                    Assert.Equal(SYSAPPTYPE.FULL, AppMain.appType);
                    // Reset so that 10 counts as a new best chain; a lower value would be ignored,
                    // as shown above.
                    inf.chain = 0;
                    inf.setChain(10);
                    Assert.True(inf.award.checkUnlock(Award.ItemNo.MAXCHAIN1));
                    Assert.False(inf.award.checkUnlock(Award.ItemNo.MAXCHAIN2));
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            }
        }
    }
}
