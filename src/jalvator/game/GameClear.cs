/*
 * Shows the round-clear bonus and pays it into the score one digit-unit at a time. reset computes
 * the bonus as chain times wave, splits it into decimal digits and builds the texts. update is
 * then called with a running time and steps through INIT, FADEIN, MAIN and FADEOUT; it returns
 * true once the state is back to NONE. A wait countdown holds each step, and the gap between
 * payout ticks shrinks as counting goes on. draw shows the sprites from FADEIN onward.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using jalvator.easy;


namespace jalvator.game
{
    // ゲーム処理：ゲームクリア演出処理
    public class GameClear
    {
        private enum TASK
        {
            NONE = 0, INIT, FADEIN, MAIN, FADEOUT
        };

        //----------------------------------------------------------------------
        // 定数
        //---------------------------------------------------------------------
        private const int     TIME_EXPL = 2000;
        private const int     TIME_ZOOM = 1000;
        private const int     TIME_END  = 1000;

        private const float   POS_LOGO_X = 640.0f;
        private const float   POS_LOGO_Y = 192.0f;
        private const float   POS_MES1_X = 448.0f;
        private const float   POS_MES1_Y = 256.0f;
        private const float   POS_MES2_X = 352.0f;
        private const float   POS_MES2_Y = 320.0f;
        private const float   POS_RESL_X = 448.0f;
        private const float   POS_RESL_Y = 384.0f;
        private const float   POS_TOTL_X = 448.0f;
        private const float   POS_TOTL_Y = 448.0f;
        private const float   POS_BONS_X = 640.0f;
        private const float   POS_NEXT_X = 384.0f;
        private const float   POS_NEXT_Y = 544.0f;

        //----------------------------------------------------------------------
        // 変数宣言
        //---------------------------------------------------------------------
        private TASK             task;
        /// <summary>
        /// time is the pt value when timing last restarted, and wait is how long update holds
        /// before acting again.
        /// </summary>
        private int              time;
        private int              wait;
        private int              total;
        private int              wspd;
        /// <summary>
        /// Decimal digits of the bonus, least significant first; eight slots hold totals up to
        /// 99,999,999.
        /// </summary>
        private char[]           bonus;
        private int              max;
        /// <summary>
        /// ptr is the digit being paid out and dec is its place value.
        /// </summary>
        private int              ptr;
        private int              dec;
        private EasySprite       sp_logo;
        private EasySpriteTextManager sp_fix;
        private EasySpriteText        sp_bns;
        private EasySound        snd;
        private GameInfo         ginf;
        /// <summary>
        /// Indexed by getRound, so it needs an entry for every round from 0 to 6.
        /// </summary>
        private string[]         next_tbl = {
            "TRY NEXT WAVE !", "TRY NEXT WAVE !",
            "TRY NEXT WAVE !", "TRY NEXT WAVE !",
            "TRY NEXT WAVE !", "TRY NEXT WAVE !",
            "TRY NEXT WAVE !", 
        };

        public GameClear(AppBaseParam p)
        {
            snd = p.snd;
            ginf = p.ginf;

            bonus = new char[8];

            sp_logo = new EasySprite(p.spb, p.sptex, 0.06f);
            sp_logo.pos.X = POS_LOGO_X;
            sp_logo.pos.Y = POS_LOGO_Y;

            sp_fix = new EasySpriteTextManager(p.spb, p.sptex, 0.06f);
            sp_bns = new EasySpriteText(p.spb, p.sptex);
        }

        public void init()
        {
            task = TASK.NONE;
        }

        //---------------------------------------------------------------------
        // ゲームクリア演出処理・リセット
        //
        // 概要
        //    ゲームクリア演出をスタートします。
        //
        // 引数
        //   無し
        //
        // 返り値
        //   無し
        //---------------------------------------------------------------------
        public void reset()
        {
            // Example: chain 12 and wave 5 give 60, so bonus becomes [0, 6] and max 2; a total of
            // 0 skips the loop and leaves max at 0.
            total = ginf.chain * ginf.wave;

            int d = total;
            max = 0;
            while(d > 0) {
                bonus[max] = (char)(d % 10);
                d /= 10;
                max++;
            }

            ptr = 0;

            int n = ginf.getRound();
            sp_logo.setTex(26, n);

            sp_fix.init(33);
            sp_fix.addText(POS_MES1_X, POS_MES1_Y, "CHAIN BONUS");
            sp_fix.addText(POS_MES2_X, POS_MES2_Y, "MAX CHAIN * WAVE");
            sp_fix.addText(POS_RESL_X, POS_TOTL_Y, "TOTAL");
            sp_fix.addText(POS_NEXT_X, POS_NEXT_Y, next_tbl[n]);

            string mes = ginf.chain + " * " + ginf.wave + " = " + total;
            sp_fix.setTexture(31);
            sp_fix.addText(POS_RESL_X, POS_RESL_Y, mes);

            sp_bns.init(31, new Vector2(POS_BONS_X, POS_TOTL_Y), 0.06f);
            // The bonus is drawn right-aligned with max digits.
            sp_bns.drawNumR(total, max);

            setFade(0);

            task = TASK.INIT;
            wait = 0;
        }

        //---------------------------------------------------------------------
        // ゲームクリア演出処理・更新処理
        //
        // 概要
        //    ゲームクリア演出の状況を更新します。
        //
        // 引数
        //   pt : 経過時間
        //
        // 返り値
        //   「true」ゲームクリア演出終了
        //   「false」ゲームクリア演出中
        //---------------------------------------------------------------------
        public bool update(int pt)
        {
            // tm is the time elapsed since time was last set.
            int tm = pt - time;

            // While a wait is pending, update returns false until it elapses, then restarts timing
            // from pt.
            if(wait > 0) {
                if(wait > tm)
                    return false;
                else {
                    wait = 0;
                    time = pt;
                    tm = 0;
                }
            }

            switch(task) {
                case TASK.NONE:
                    return true;
                case TASK.INIT:
                    time = pt;
                    task = TASK.FADEIN;
                    // INIT holds 500 before the fade-in starts measuring.
                    wait = 500;
                    break;

                case TASK.FADEIN:
                    if(tm <= 500) {
                        // tm / 2 raises the alpha from 0 to 250 over 500.
                        setFade(tm / 2);
                    }
                    else {
                        task = TASK.MAIN;
                        time = pt;
                        // Holds for TIME_EXPL before the first payout tick; the interval starts at
                        // 500 and one unit of the place value is paid per tick.
                        wait = TIME_EXPL;
                        wspd = 500;
                        dec  = 1;
                        setFade(255);
                    }

                    break;

                case TASK.MAIN:
                    if(total > 0) {
                        // Zero digits are skipped upward, and because payout starts at the lowest
                        // digit, every digit below ptr is already zero. For 60: bonus[0] is 0, so
                        // ptr becomes 1 and dec 10; six ticks then pay 10 each.
                        while(bonus[ptr] == 0) {
                            ptr++;
                            dec *= 10;
                        }
                        bonus[ptr]--;
                        total -= dec;
                        ginf.addScore(dec);
                        snd.playSE(SE_NO.DECIDE);

                        time = pt;
                        // Tick gaps run 500, 468, 436 and so on, down to a floor of 64.
                        wait = wspd;
                        wspd -= 32;
                        if(wspd < 64) {
                            wspd = 64;
                        }

                        sp_bns.clear();
                        sp_bns.drawNumR(total, max);
                    }
                    else {
                        // BGM is stopped only after rounds whose getRound is above 1.
                        if(ginf.getRound() > 1) {
                            snd.stopBGM();
                        }
                        task = TASK.FADEOUT;
                        time = pt;
                        wait = TIME_EXPL;
                    }
                    break;

                case TASK.FADEOUT:
                    if(tm > 500) {
                        task = TASK.NONE;
                    }
                    else {
                        // Alpha falls from 250 to 0 over 500, then NONE makes update return true.
                        setFade((500 - tm) / 2);
                    }
                    break;
            }

            return false;
        }

        public void draw()
        {
            // Relies on the TASK order, so nothing is drawn in NONE or INIT.
            if((int)task >= (int)TASK.FADEIN) {
                sp_logo.draw();
                sp_fix.draw();
                sp_bns.draw();
            }
        }

        public void setFade(int n)
        {
            sp_logo.setAlpha(n);
            sp_fix.resetAlpha(n);
            sp_bns.changeAlpha(n);
        }
    }
}
