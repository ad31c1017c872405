/*
 * Drives the full, paid game through GameRunner, with Guide.SimulateTrialMode turned off by the
 * constructor before each test and turned back on by Dispose after it. Each test reaches the title
 * through Title, which asserts that AppMain.appType is FULL. The tests then step frames and key
 * taps, read AppMain's private fields through GameRunner.Get, and borrow GameJobTests' helpers to
 * start the mono shot game, wait for PLAY and end a round's waves. Two tests boot a second
 * GameRunner on the first one's SaveDir to check that the ranking and the awards come back from
 * disk.
 */
using System;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using jalvator.easy;
using jalvator.game;
using Xunit;

namespace ChainCrusher.Tests
{
    // The full game's jobs: each test begins behind the trial check by its own call
    public class FullJobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so trial mode is off before every test boots
        /// its game, which Title's FULL check depends on.
        /// </summary>
        public FullJobTests()
        {
            Guide.SimulateTrialMode = false;
        }

        /// <summary>
        /// Puts trial mode back on, since other classes such as StartTests expect TRIAL. Tests run
        /// one at a time, as set for the assembly in GameRunner, so the flag never changes under
        /// another test.
        /// </summary>
        public void Dispose()
        {
            Guide.SimulateTrialMode = true;
        }

        /// <summary>
        /// A null dir gives a fresh temporary save folder; passing an earlier runner's SaveDir
        /// boots on that runner's saved data.
        /// </summary>
        private static GameRunner Title(string dir = null)
        {
            GameRunner g = new GameRunner(dir);
            g.ToTitle();
            Assert.Equal(SYSAPPTYPE.FULL, AppMain.appType);
            return g;
        }

        [Fact]
        public void GameOverRegistersTheScoreAndTheRankingIsReadBack()
        {
            string dir;
            int score;
            using (GameRunner g = Title())
            {
                // Kept so the second runner below boots on this run's save folder.
                dir = g.SaveDir;
                AppGameEV games = GameJobTests.MonoShot(g);
                GameInfo inf = g.Get<GameInfo>("gameinfo");
                // A known floor: hits can only add to it, which is why the check below is >= and
                // not equal.
                inf.score = 4321;
                // At most 200 taps of 6 frames each; the loop ends as soon as the task leaves
                // PLAY.
                for (int i = 0; i < 200 && GameJobTests.Task(games) == "PLAY"; i++)
                    g.Press(Keys.Z);
                Assert.True(g.WaitFor(APP_CALL.RANKL));
                // Read after the game over, so the second boot must find exactly this value.
                score = inf.score;                                      // with what the shots hit
                Assert.True(score >= 4321);
                Assert.Equal(0, g.Get<int>("app_param"));               // the new entry
                g.Frames(60);
                g.Press(Keys.Z);
                Assert.True(g.WaitFor(APP_CALL.TITLE));
                g.Frames(30);
            }
            // A new AppMain on the same folder has only the saved file to build its ranking from.
            using (GameRunner g = Title(dir))
            {
                GameInfo inf = g.Get<GameInfo>("gameinfo");
                // The test expects localMode to select the mono shot table and also set mode to
                // MONOSHOT.
                inf.localMode(RankMgr.MONOSHOT);
                Assert.Equal(score, inf.localRecord(0).score);
                Assert.Equal(GameMode.MONOSHOT, inf.mode);
            }
        }

        [Fact]
        public void LocalRankingResetAsksYesOrNo()
        {
            using (GameRunner g = Title())
            {
                RankMgrLocal rank = g.Get<RankMgrLocal>("rank_l");
                rank.select(RankMgr.MONOSHOT);
                // A record to lose: a reset shows as score 100 dropping to 0.
                rank.register("AAA", 100, 1, 1);
                g.PressEach(Keys.Down, Keys.Down, Keys.Z);                 // (STANDARD locked) ANCESTOR, SCORE RANKING
                g.Frames(30);
                g.PressEach(Keys.Down, Keys.Z);                            // LOCAL RANKING
                g.Frames(30);
                g.Press(Keys.Z);                                        // MONO SHOT GAME
                Assert.True(g.WaitFor(APP_CALL.RANKL));
                // Opened from the title menu the screen gets -2, unlike the 0 after a game over in
                // the test above.
                Assert.Equal(-2, g.Get<int>("app_param"));
                g.Frames(60);
                GameInfo inf = g.Get<GameInfo>("gameinfo");

                // The clicking thread must be started before C opens the box; Join holds the test
                // until the click has been made. Button 1 is the right one.
                Thread box = GameRunner.AnswerBox(1);                   // "RESET OK?" NO
                g.Press(Keys.C);
                box.Join();
                g.Frames(10);
                // Answering no leaves the record in place.
                Assert.Equal(100, inf.localRecord(0).score);

                g.Frames(60);
                box = GameRunner.AnswerBox(0);                          // YES
                g.Press(Keys.C);
                box.Join();
                g.Frames(10);
                // Answering yes empties the table, so the top record reads 0.
                Assert.Equal(0, inf.localRecord(0).score);
            }
        }

        [Fact]
        public void StageClearGoesOnAndOpensTheStandardGame()
        {
            using (GameRunner g = Title())
            {
                AppGameEV games = GameJobTests.MonoShot(g);
                GameInfo inf = g.Get<GameInfo>("gameinfo");
                // With chain 2 and wave 5 the clear bonus is 2 * 5 = 10. No shot has been fired,
                // so the score afterwards is exactly 10.
                inf.chain = 2;
                inf.wave = 5;
                GameJobTests.EndWaves(games);
                // Up to 2400 single frames for the round to move from 0 to 1.
                for (int i = 0; i < 2400 && inf.round == 0; i++)
                    g.Frames(1);
                Assert.Equal(1, inf.round);
                Assert.Equal(10, inf.score);                            // chain * wave
                Assert.True(inf.award.checkUnlock(Award.ItemNo.STANDARD));
                // The same games object plays the next round, so the test waits for it to come
                // back to PLAY.
                GameJobTests.WaitPlay(g, games);

                // In the full game EXIT GAME returns to the title, where the trial goes to the BUY
                // screen instead.
                g.PressEach(Keys.Enter, Keys.Down, Keys.Z);                // pause, EXIT GAME: the title
                Assert.True(g.WaitFor(APP_CALL.TITLE));
                g.Frames(60);
                // With STANDARD unlocked, one Down from the first entry now reaches STANDARD. In
                // the next test the same keys reach ANCESTOR.
                g.PressEach(Keys.Down, Keys.Z);                            // STANDARD GAME is open now
                Assert.True(g.WaitFor(APP_CALL.GAMES));
                Assert.Equal(GameMode.STANDARD, inf.mode);
            }
        }

        [Fact]
        public void AncestorGameClearsToTheNextRound()
        {
            using (GameRunner g = Title())
            {
                // One Down here opens ANCESTOR, which runs on the GAME screen rather than GAMES.
                g.PressEach(Keys.Down, Keys.Z);
                Assert.True(g.WaitFor(APP_CALL.GAME));
                AppGame game = GameJobTests.WaitPlay(g, g.Get<AppGame>("game"));
                GameInfo inf = g.Get<GameInfo>("gameinfo");
                Assert.Equal(GameMode.ANCESTOR, inf.mode);
                GameJobTests.EndWaves(game);
                // Up to 600 frames for the round to advance.
                for (int i = 0; i < 600 && inf.round == 0; i++)
                    g.Frames(1);
                Assert.Equal(1, inf.round);
                // Clearing a round keeps the game on its screen.
                Assert.Equal(APP_CALL.GAME, g.Screen);
            }
        }

        [Fact]
        public void MusicModePlaysEachBgm()
        {
            using (GameRunner g = Title())
            {
                Award award = g.Get<Award>("award");
                // All five BGM items are unlocked before the music screen opens. The loop below
                // then expects tracks 0 to 5, with Right stepping one track each time.
                foreach (Award.ItemNo n in new[] { Award.ItemNo.BGM1, Award.ItemNo.BGM2, Award.ItemNo.BGM3, Award.ItemNo.BGM4, Award.ItemNo.BGM5 })
                    award.unlock(n, Award.UnlockPos.UC);
                g.PressEach(Keys.Right, Keys.Z);
                Assert.True(g.WaitFor(APP_CALL.MUSIC));
                g.Frames(60);
                EasySound snd = g.Get<EasySound>("sound");
                for (int n = 0; n < 6; n++)
                {
                    g.Press(Keys.Z);
                    Assert.Equal(n, GameRunner.Field<int>(snd, "bgm_no"));
                    Assert.True(snd.isBGM());
                    g.Press(Keys.Right);
                }
                g.Press(Keys.X);
                Assert.True(g.WaitFor(APP_CALL.TITLE));
                // After X the title is either silent or back on track 0.
                Assert.False(snd.isBGM() && GameRunner.Field<int>(snd, "bgm_no") != 0);
            }
        }

        [Fact]
        public void AwardsShowInTheListAndAreReadBack()
        {
            string dir;
            using (GameRunner g = Title())
            {
                dir = g.SaveDir;
                GameInfo inf = g.Get<GameInfo>("gameinfo");
                inf.setChain(10);                                       // a 10 chain unlocks MAXCHAIN1
                // Only the first chain award is FREE after a 10 chain; MAXCHAIN2 stays LOCK.
                Assert.Equal(Award.ItemStat.FREE, inf.award.getStat(Award.ItemNo.MAXCHAIN1));
                Assert.Equal(Award.ItemStat.LOCK, inf.award.getStat(Award.ItemNo.MAXCHAIN2));
                g.PressEach(Keys.Down, Keys.Down, Keys.Down, Keys.Z);      // AWARD
                Assert.True(g.WaitFor(APP_CALL.AWARD));
                g.Frames(60);
                g.Press(Keys.X);
                Assert.True(g.WaitFor(APP_CALL.TITLE));
                g.Frames(30);
            }
            // A fresh boot on the same folder must read the unlock back from the saved awards.
            using (GameRunner g = Title(dir))
            {
                Assert.True(g.Get<Award>("award").checkUnlock(Award.ItemNo.MAXCHAIN1));
            }
        }

        [Fact]
        public void ExitGameEndsTheProgram()
        {
            using (GameRunner g = Title())
            {
                g.PressEach(Keys.Right, Keys.Down, Keys.Down, Keys.Down, Keys.Z);   // MUSIC, CREDIT, HOW TO, (INST) EXIT
                Assert.True(g.WaitFor(APP_CALL.EXIT));
                Assert.Equal(1000, g.Get<int>("app_param"));
                // Exited reads the platform's exit flag; the loop gives the game up to 600 frames
                // to set it.
                for (int i = 0; i < 600 && !g.Exited; i++)
                    g.Frames(1);
                Assert.True(g.Exited);
            }
        }

        [Fact]
        public void InstructionPlayRunsWhenCalled()
        {
            using (GameRunner g = Title())
            {
                Type main = typeof(AppMain);
                BindingFlags f = BindingFlags.NonPublic | BindingFlags.Instance;
                main.GetField("app_call", f).SetValue(g.Game, APP_CALL.INST);     // as appChange(APP_CALL.INST, 3) does
                main.GetField("app_param", f).SetValue(g.Game, 3);
                FieldInfo task = main.GetField("task", f);
                // The task enum is private, so its type comes from the field and the value is
                // parsed by its name as it stands.
                task.SetValue(g.Game, Enum.Parse(task.FieldType, "CHAGNE"));
                // A single frame lets AppMain act on the changed call, parameter and task.
                g.Frames(1);
                // AppInst is passed as an AppGame, so WaitPlay can wait on its task reaching PLAY.
                AppGame inst = GameJobTests.WaitPlay(g, g.Get<AppInst>("inst"));
                Assert.Equal(GameMode.INSTRACTION, g.Get<GameInfo>("gameinfo").mode);
                Assert.Equal(APP_CALL.INST, g.Screen);
            }
        }
    }
}
