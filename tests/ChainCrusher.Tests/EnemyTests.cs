/*
 * Tests enemy waves, the aiming enemy and the deadline pile on live game objects: xUnit builds a
 * fresh instance per test, so each test gets a runner advanced one frame, a player in MONOSHOT
 * mode, a deadline and an opened enemy manager, and Dispose ends the runner.
 */
using System;
using jalvator.game;
using Xunit;

namespace ChainCrusher.Tests
{
    // Waves, aiming enemies and the deadline's pile, through the game's own objects
    public class EnemyTests : IDisposable
    {
        private readonly GameRunner g = new GameRunner();
        private readonly AppBaseParam p;
        private readonly Player player;
        private readonly Deadline dline;
        private readonly Enemy mgr;

        public EnemyTests()
        {
            g.Frames(1);
            p = g.Param();
            player = new Player(p, new PlayerShot(p));
            player.init(GameMode.MONOSHOT);
            dline = new Deadline(p, player);
            dline.init();
            mgr = new Enemy(p, player, dline);
            mgr.open();
        }

        public void Dispose()
        {
            g.Dispose();
        }

        /// <summary>
        /// Builds a straight enemy at a chosen spot by overwriting the position after the param's
        /// constructor has set x to 1312.
        /// </summary>
        private EnemyCell Straight(double x, double y)
        {
            EnemyCellParam prm = new EnemyCellParam(mgr, 1312);
            prm.x = x;
            prm.y = y;
            return new EnemyTypeStraight(prm);
        }

        [Fact]
        public void WaveCreatesEnemiesAtItsParameters()
        {
            EnemyGenStr gen = new EnemyGenStr(mgr, new Random(1));
            gen.init(0);
            gen.reset(5000);
            // An update at the reset time is expected to spawn one enemy and return false, leaving
            // the param with that time, x 1312 and the player's position as the aim point.
            Assert.False(gen.update(5000));
            Assert.Equal(1, mgr.getNum());
            Assert.Equal(5000, gen.prm.time);
            Assert.Equal(1312, gen.prm.x);
            Assert.InRange(gen.prm.y, 96, 688);
            Assert.Equal(player.pos_x, gen.prm.px);
            Assert.Equal(player.pos_y, gen.prm.py);
        }

        [Fact]
        public void FixedEnemiesReportByHowFarThePileReaches()
        {
            EnemyFix fix = new EnemyFix(p, player);
            fix.init();
            fix.setFix(Straight(600, 300));
            fix.setFix(Straight(950, 300));
            fix.setFix(Straight(1210, 300));
            // The first probe is 200 below the nearest fixed cell; the later ones lie 20 or 30 to
            // the right of a fixed cell, and since check fixes whatever it reports, the probe at
            // 650 meets the one at 620 added just before.
            Assert.Equal(EnemyFixResult.NONE, fix.check(Straight(600, 500)));
            Assert.Equal(EnemyFixResult.TOUCH, fix.check(Straight(620, 300)));
            Assert.Equal(EnemyFixResult.ALERT1, fix.check(Straight(650, 300)));   // touches the one just fixed
            Assert.Equal(EnemyFixResult.ALERT2, fix.check(Straight(970, 300)));
            Assert.Equal(EnemyFixResult.OUT, fix.check(Straight(1240, 300)));
        }

        [Fact]
        public void DeadlineBreaksWhenThePileReachesTheRight()
        {
            // x runs 20, 60, … 1260: 32 enemies 40 apart, each expected to report contact.
            for (double x = 20; x <= 1260; x += 40)            // the last one reaches past 1232: OUT
                Assert.True(dline.check(Straight(x, 300)));
            Assert.False(dline.check(Straight(20, 400)));      // broken: nothing is fixed any more
        }

        [Fact]
        public void AimingEnemyTurnsToTheShip()
        {
            EnemyCellParam prm = new EnemyCellParam(mgr, 1312);
            prm.x = 1000;
            prm.y = 200;
            prm.v = 180;                                        // heading left
            EnemyTypeAimEV e = new EnemyTypeAimEV(prm);
            // Sixty updates 16 ms apart with the ship at (300, 600); starting leftward, the enemy
            // turns toward the ship, so it ends lower and further left.
            for (int t = 0; t < 60; t++)
                e.update(t * 16, 300, 600);                     // the ship is below, to the left
            Assert.True(e.pos_y > 260);
            Assert.True(e.pos_x < 1000);
        }
    }
}
