/*
 * Holds three ranking tables, indexed by ANCESTOR, MONOSHOT and STANDARD, and sends reads and
 * registrations to the one chosen by mode, which starts as MONOSHOT. update, load, isLoad and
 * isExit apply to all three tables. RankMgrLocal fills the slots with storage-backed cells, each
 * with its own file name and data name.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using jalvator.easy;

namespace jalvator.game
{
    //--------------------------------------------------------------------------
    // ランキング・メネージャー
    //--------------------------------------------------------------------------
    public class RankMgr
    {
        public  const int   ANCESTOR = 0;
        public  const int   MONOSHOT = 1;
        public  const int   STANDARD = 2;
        public  const int   MAX      = 3;

        protected int               mode;
        protected RankCellBase[]    rankdata;

        public RankMgr()
        {
            // The base leaves all three slots null; a subclass must fill them before update, load
            // or the queries are called.
            rankdata = new RankCellBase[MAX];
            mode = MONOSHOT;
        }

        public virtual void update()
        {
            foreach(RankCellBase d in rankdata)
                d.update();
        }

        public void load()
        {
            foreach(RankCellBase d in rankdata)
                d.load();
        }

        public bool isLoad()
        {
            bool re = false;
            // True if any table is still loading.
            foreach(RankCellBase d in rankdata)
                re |= d.isLoad();
            return re;
        }


        public bool isExit()
        {
            bool re = false;
            // True if any table reports isExit.
            foreach(RankCellBase d in rankdata)
                re |= d.isExit();
            return re;
        }


        public void select(int n)
        {
            // Only the upper bound is checked; values of MAX or more are ignored.
            if(n < MAX) {
                mode = n;
            }
        }

        public int getMode()
        {
            return mode;
        }

        public int getHiscore()
        {
            // Entry 0 is treated as the top record of the current table.
            return rankdata[mode].record[0].score;
        }

        public virtual int register(string name, int score, int chain, int wave)
        {
            // Registers into the selected table only and returns what that table's register gives
            // back.
            int no = rankdata[mode].register(name, score, chain, wave);
            return no;
        }
    }


    //--------------------------------------------------------------------------
    // ローカル・ランキング
    //--------------------------------------------------------------------------
    public class RankMgrLocal : RankMgr
    {
        const string    FILE_ANCESTOR = "ranking.data";
        const string    FILE_MONOSHOT = "ranklocm.data";
        const string    FILE_STANDARD = "ranklocs.data";

        const string    DATA_ANCESTOR = "Score Ranking";
        const string    DATA_MONOSHOT = "LocalRankMono";
        const string    DATA_STANDARD = "LocalRankStan";

        public RankMgrLocal(EasyStorage dev) 
        {
            rankdata[ANCESTOR] = new RankCellLocal(dev, FILE_ANCESTOR, DATA_ANCESTOR);
            rankdata[MONOSHOT] = new RankCellLocal(dev, FILE_MONOSHOT, DATA_MONOSHOT);
            rankdata[STANDARD] = new RankCellLocal(dev, FILE_STANDARD, DATA_STANDARD);
        }

        public void reset()
        {
            // Resets only the table selected by mode.
            rankdata[mode].reset();
        }

        public RankCellBase.Record getRecord(int n)
        {
            // n is not range-checked here.
            return rankdata[mode].record[n];
        }
    }
}
