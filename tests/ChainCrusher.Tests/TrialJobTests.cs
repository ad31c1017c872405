/*
 * Drives a GameRunner through the trial build's title menu with simulated keys and checks which
 * screen each choice opens: exit via the buy screen, the how-to pages, the credits, and the
 * marketplace unlock. Each test makes its own runner in a using block, reaches the title with
 * ToTitle, moves the cursor, confirms with Z and waits on the expected APP_CALL. One test drives
 * HowToBG directly to check its page limits.
 */
using Microsoft.Xna.Framework.Input;
using jalvator.easy;
using jalvator.game;
using Xunit;

namespace ChainCrusher.Tests
{
    // The jobs a player of the trial reaches from the title (the billing stand-in answers unpaid)
    public class TrialJobTests
    {
        [Fact]
        public void ExitSkipsDisabledItemsThenBuyScreenQuits()
        {
            using (GameRunner g = new GameRunner())
            {
                g.ToTitle();
                g.PressEach(Keys.Right, Keys.Down, Keys.Down, Keys.Down);   // UNLOCK, HOW TO, CREDIT, (MUSIC disabled) EXIT
                g.Press(Keys.Z);
                Assert.True(g.WaitFor(APP_CALL.BUY));
                Assert.Equal(1, g.Get<int>("app_param"));               // reached from EXIT GAME
                g.Frames(60);
                g.Press(Keys.X);                                        // B
                Assert.True(g.WaitFor(APP_CALL.EXIT));
                // The app may only quit some frames after EXIT is reached, so frames step one at a
                // time, up to 300, until Exited turns true.
                for (int i = 0; i < 300 && !g.Exited; i++)
                    g.Frames(1);
                Assert.True(g.Exited);
            }
        }

        [Fact]
        public void HowToPlayTurnsPagesAndReturns()
        {
            using (GameRunner g = new GameRunner())
            {
                g.ToTitle();
                g.PressEach(Keys.Right, Keys.Down);
                g.Press(Keys.Z);
                Assert.True(g.WaitFor(APP_CALL.HOWTO));
                g.Frames(60);
                // Field reads a member by name, here the bg held by the AppHowTo stored as
                // "howto", so its page counter can be checked after each press.
                HowToBG bg = GameRunner.Field<HowToBG>(g.Get<AppHowTo>("howto"), "bg");
                g.Press(Keys.Right);
                Assert.Equal(1, GameRunner.Field<int>(bg, "page"));
                g.Press(Keys.Left);
                Assert.Equal(0, GameRunner.Field<int>(bg, "page"));
                g.Press(Keys.Back);
                Assert.True(g.WaitFor(APP_CALL.TITLE));
            }
        }

        [Fact]
        public void HowToPagesStopAtTheFirstAndLast()
        {
            using (GameRunner g = new GameRunner())
            {
                g.Frames(1);
                HowToBG bg = new HowToBG(g.Param());
                bg.init();
                // feed reports whether the page turned: -1 on page 0 is refused, two +1 steps
                // succeed and a third fails, so the pages run 0 to 2.
                Assert.False(bg.feed(-1));
                Assert.True(bg.feed(1));
                Assert.True(bg.feed(1));
                Assert.False(bg.feed(1));
                Assert.True(bg.feed(-1));
            }
        }

        [Fact]
        public void CreditsRunAndReturn()
        {
            using (GameRunner g = new GameRunner())
            {
                g.ToTitle();
                g.PressEach(Keys.Right, Keys.Down, Keys.Down);
                g.Press(Keys.Z);
                Assert.True(g.WaitFor(APP_CALL.CREDIT));
                g.Frames(120);
                g.Press(Keys.X);
                Assert.True(g.WaitFor(APP_CALL.TITLE));
            }
        }

        [Fact]
        public void UnlockOpensTheMarketplaceAndStaysTrial()
        {
            using (GameRunner g = new GameRunner())
            {
                g.ToTitle();
                g.Press(Keys.Right);
                g.Press(Keys.Z);
                // Waits up to 300 frames for the title to come back with app_param set to MARKET.
                for (int i = 0; i < 300 && g.Get<int>("app_param") != (int)AppTitle.PARAM.MARKET; i++)
                    g.Frames(1);
                Assert.Equal(APP_CALL.TITLE, g.Screen);                // the title again, from the marketplace
                Assert.Equal((int)AppTitle.PARAM.MARKET, g.Get<int>("app_param"));
                g.Frames(120);
                // appType still being TRIAL shows the marketplace visit unlocked nothing.
                Assert.Equal(SYSAPPTYPE.TRIAL, AppMain.appType);
                g.Press(Keys.Z);                                        // the trial menu is back: MONO SHOT
                Assert.True(g.WaitFor(APP_CALL.GAMES));
            }
            Assert.False(new EasyGuide().marketplace());                // nobody signed in: no marketplace
        }
    }
}
