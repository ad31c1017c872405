/*
 * Runs two RankMgrNet instances in one process. Each has its own EasyStorage folder and its own
 * player, signed in through one shared GamerServicesComponent. Both are stepped by hand, with 10
 * ms sleeps between rounds of updates. The first to call netStart finds no host and hosts, the
 * second joins, and both are updated until netCheck leaves BUSY. Each test sets its own
 * CHAINCRUSHER_NET_PORT, so the two tests use different ports.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using jalvator.easy;
using jalvator.game;
using Xunit;

namespace ChainCrusher.Tests
{
    // The online ranking's exchange between two games, each with its own signed-in player and save folder
    public class NetRankingTests
    {
        private class NetGame
        {
            public EasyStorage dev = new EasyStorage();
            public EasyGuide guide = new EasyGuide();
            public RankMgrNet rank;
            public string dir = Path.Combine(Path.GetTempPath(), "cc-net-" + Guid.NewGuid().ToString("N"));

            public NetGame(PlayerIndex id, GamerServicesComponent gs)
            {
                // Set before select, as StorageTests also does, so this game's device uses its own
                // folder.
                Environment.SetEnvironmentVariable("CHAINCRUSHER_SAVE_DIR", dir);
                dev.select("SaveData");
                guide.SignIn(id);
                // Up to 4 updates of the shared component for the sign-in to show a gamer.
                for (int i = 0; i < 4 && guide.getGamer() == null; i++)
                    gs.Update(new GameTime());
                rank = new RankMgrNet(dev);
                rank.guide = guide;
                rank.select(RankMgr.MONOSHOT);
            }

            public string Tag { get { return guide.getGamertag(); } }

            public void Update()
            {
                dev.update();
                rank.update();
            }
        }

        /// <summary>
        /// Runs ms / 10 rounds; for example, 300 gives 30 rounds with at least 300 ms of sleep in
        /// all.
        /// </summary>
        private static void Run(int ms, params NetGame[] games)
        {
            for (int t = 0; t < ms; t += 10)
            {
                foreach (NetGame g in games)
                    g.Update();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Up to 2000 rounds, true as soon as neither side reports BUSY.
        /// </summary>
        private static bool RunUntilDone(NetGame a, NetGame b)
        {
            for (int t = 0; t < 20000; t += 10)
            {
                a.Update();
                b.Update();
                if (a.rank.netCheck() != RankMgrNet.RESULT.BUSY && b.rank.netCheck() != RankMgrNet.RESULT.BUSY)
                    return true;
                Thread.Sleep(10);
            }
            return false;
        }

        /// <summary>
        /// A linear search of the selected table for a record matching both name and score.
        /// </summary>
        private static bool Holds(RankMgrNet rank, string name, int score)
        {
            foreach (RankCellBase.Record r in rank.getCell().record)
                if (r.name == name && r.score == score)
                    return true;
            return false;
        }

        [Fact]
        public void TwoGamesExchangeAndSaveTheirRecords()
        {
            Environment.SetEnvironmentVariable("CHAINCRUSHER_NET_PORT", "31501");
            GamerServicesComponent gs = new GamerServicesComponent(null);
            NetGame a = new NetGame(PlayerIndex.One, gs);
            NetGame b = new NetGame(PlayerIndex.Two, gs);
            // Players One and Two must have different tags, or the records below could not be told
            // apart.
            Assert.NotEqual(a.Tag, b.Tag);
            a.rank.register(a.Tag, 1200, 3, 4);
            b.rank.register(b.Tag, 3400, 5, 6);

            Assert.True(a.rank.netStart());
            Run(300, a);                        // nobody hosts: a becomes the host
            Assert.True(b.rank.netStart());     // b finds a and joins
            Assert.True(RunUntilDone(a, b));

            Assert.Equal(RankMgrNet.RESULT.OK, a.rank.netCheck());
            Assert.Equal(RankMgrNet.RESULT.OK, b.rank.netCheck());
            Assert.True(Holds(a.rank, b.Tag, 3400));
            Assert.True(Holds(b.rank, a.Tag, 1200));
            // b's 3400 outranks a's 1200, so b heads a's merged table.
            Assert.Equal(b.Tag, a.rank.getCell().record[0].name);

            // The merged table is saved to ranknetwm.data in a's folder.
            Run(200, a, b);                     // the merged ranking is saved
            byte[] saved = File.ReadAllBytes(Path.Combine(a.dir, "SaveData", "ranknetwm.data"));
            Assert.Contains(b.Tag, Encoding.UTF8.GetString(saved));
        }

        [Fact]
        public void OtherGameLeavingMidExchangeIsAnError()
        {
            Environment.SetEnvironmentVariable("CHAINCRUSHER_NET_PORT", "31502");
            GamerServicesComponent gs = new GamerServicesComponent(null);
            NetGame a = new NetGame(PlayerIndex.One, gs);
            NetGame b = new NetGame(PlayerIndex.Two, gs);
            // Gives b 300 records, named b.Tag + 0 to b.Tag + 299 with scores 1000 to 1299, so
            // there is an exchange in progress to cut off.
            for (int i = 0; i < 300; i++)
                b.rank.register(b.Tag + i, 1000 + i, 1, 1);

            Assert.True(a.rank.netStart());
            Run(300, a);
            Assert.True(b.rank.netStart());
            FieldInfo session = typeof(RankMgrNet).GetField("session", BindingFlags.NonPublic | BindingFlags.Instance);
            // Only a is updated while waiting, for up to 500 rounds, until b's private session
            // field is set.
            for (int t = 0; t < 5000 && session.GetValue(b.rank) == null; t += 10)
            {
                a.Update();
                Thread.Sleep(10);
            }
            b.Update();
            Run(200, a);                        // a's records wait for b
            ((NetworkSession)session.GetValue(b.rank)).Dispose();   // b's game is gone
            for (int i = 0; i < 3; i++)
                b.Update();                     // b's receive on its ended session fails without a crash
            // Passing a twice waits on a alone, updating it twice per round, until it leaves BUSY.
            Assert.True(RunUntilDone(a, a));
            Assert.Equal(RankMgrNet.RESULT.ERROR, a.rank.netCheck());
        }
    }
}
