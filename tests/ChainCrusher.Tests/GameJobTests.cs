/*
 * Plays the trial's mono shot game through GameRunner, and holds helpers that FullJobTests reuses.
 * Task reads a game's private task state as a name, MonoShot starts the game from the title and
 * waits for PLAY, and EndWaves forces the enemy side into END with no cells left so the round
 * clears. With trial mode on, the tests expect the BUY screen with AppBuy's GAME parameter after
 * EXIT GAME or the third game over in a runner, and with CLEAR after a stage clear.
 */
using System.Collections;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using jalvator.game;
using Xunit;

namespace ChainCrusher.Tests
{
    // The mono shot game of the trial: play, pause, stage clear, game over
    public class GameJobTests
    {
        /// <summary>
        /// ToString of the private enum lets tests compare with names such as PLAY and EXIT without
        /// the enum type.
        /// </summary>
        internal static string Task(AppGame game)
        {
            return GameRunner.Field<object>(game, "task").ToString();
        }

        internal static AppGameEV StartMonoShot(GameRunner g)
        {
            g.ToTitle();
            return MonoShot(g);
        }

        // from the title menu's MONO SHOT GAME
        internal static AppGameEV MonoShot(GameRunner g)
        {
            g.Press(Keys.Z);
            Assert.True(g.WaitFor(APP_CALL.GAMES));
            // WaitPlay returns an AppGame, so the result is cast back to AppGameEV.
            return (AppGameEV)WaitPlay(g, g.Get<AppGameEV>("games"));
        }

        internal static AppGame WaitPlay(GameRunner g, AppGame game)
        {
            // Up to 600 single frames for the task to reach PLAY; the assert below fails if it
            // never does.
            for (int i = 0; i < 600 && Task(game) != "PLAY"; i++)
                g.Frames(1);
            Assert.Equal("PLAY", Task(game));
            return game;
        }

        // the round's waves are over
        internal static void EndWaves(AppGame game)
        {
            // Both are set: the END task leaves no wave to come, and emptying the cells list
            // leaves no enemy on screen.
            Enemy enemy = GameRunner.Field<Enemy>(game, "enemy");
            FieldInfo task = typeof(Enemy).GetField("task", BindingFlags.NonPublic | BindingFlags.Instance);
            task.SetValue(enemy, System.Enum.Parse(task.FieldType, "END"));
            GameRunner.Field<IList>(enemy, "cells").Clear();
        }

        [Fact]
        public void ShipMovesShootsWavesComeAndEveryThirdGameOverSells()
        {
            using (GameRunner g = new GameRunner())
            {
                AppGameEV games = StartMonoShot(g);
                Player player = GameRunner.Field<Player>(games, "player");
                double y = player.pos_y;
                for (int i = 0; i < 4; i++)
                    g.Press(Keys.Down, 3);
                Assert.True(player.pos_y > y);
                // Z held 2 frames must give exactly one shot in the shot list.
                g.Press(Keys.Z, 2);
                Assert.Equal(1, GameRunner.Field<ICollection>(GameRunner.Field<PlayerShot>(games, "shot"), "cells").Count);

                GameInfo inf = g.Get<GameInfo>("gameinfo");
                Enemy enemy = GameRunner.Field<Enemy>(games, "enemy");
                // Up to 900 frames for the first enemies of a wave.
                for (int i = 0; i < 900 && enemy.getNum() == 0; i++)
                    g.Frames(1);
                Assert.True(inf.wave >= 1);
                Assert.True(enemy.getNum() > 0);

                // Three game overs in one runner: the first two stop at EXIT, and the third goes
                // on to MARKET and then BUY.
                for (int over = 1; over <= 3; over++)
                {
                    for (int i = 0; i < 200 && Task(games) == "PLAY"; i++)
                        g.Press(Keys.Z);                                // the shots' recoil pushes the ship into the left wall
                    // Waits for either state, since which one comes depends on the game over
                    // count.
                    for (int i = 0; i < 600 && Task(games) != "EXIT" && Task(games) != "MARKET"; i++)
                        g.Frames(1);
                    if (over < 3)
                    {
                        Assert.Equal("EXIT", Task(games));              // GAME OVER, A goes back to the title
                        g.Press(Keys.Z);
                        Assert.True(g.WaitFor(APP_CALL.TITLE));
                        g.Frames(60);
                        // The games object is fetched again for the new game.
                        games = MonoShot(g);
                    }
                }
                Assert.True(g.WaitFor(APP_CALL.BUY));
                Assert.Equal((int)AppBuy.PARAM.GAME, g.Get<int>("app_param"));
            }
        }

        [Fact]
        public void PauseResumesAndExitsToTheBuyScreen()
        {
            using (GameRunner g = new GameRunner())
            {
                AppGameEV games = StartMonoShot(g);
                GamePause pause = GameRunner.Field<GamePause>(games, "pause");
                g.Press(Keys.Enter);                                    // START
                Assert.Equal("SELECT", GameRunner.Field<object>(pause, "task").ToString());
                // While paused, time_total must not change over 30 frames.
                int time = GameRunner.Field<int>(games, "time_total");
                g.Frames(30);
                Assert.Equal(time, GameRunner.Field<int>(games, "time_total"));   // the game stands still
                g.Press(Keys.Z);                                        // RESUME GAME
                Assert.Equal("OFF", GameRunner.Field<object>(pause, "task").ToString());
                g.Frames(10);
                Assert.True(GameRunner.Field<int>(games, "time_total") > time);

                g.Press(Keys.Enter);
                // Down moves the pause menu from RESUME GAME to EXIT GAME.
                g.Press(Keys.Down);
                g.Press(Keys.Z);                                        // EXIT GAME
                Assert.True(g.WaitFor(APP_CALL.BUY));
                Assert.Equal((int)AppBuy.PARAM.GAME, g.Get<int>("app_param"));
            }
        }

        [Fact]
        public void StageClearAddsTheBonusThenSells()
        {
            using (GameRunner g = new GameRunner())
            {
                AppGameEV games = StartMonoShot(g);
                GameInfo inf = g.Get<GameInfo>("gameinfo");
                // Chain and wave are set after the waves end, and the bonus still comes out as
                // chain * wave: 3 * 4 = 12 added to the score read just before.
                EndWaves(games);
                inf.chain = 3;
                inf.wave = 4;
                int score = inf.score;
                // Up to 2400 frames for the clear and its bonus to run before BUY.
                Assert.True(g.WaitFor(APP_CALL.BUY, 2400));
                Assert.Equal(score + 3 * 4, inf.score);
                Assert.Equal((int)AppBuy.PARAM.CLEAR, g.Get<int>("app_param"));
            }
        }
    }
}
