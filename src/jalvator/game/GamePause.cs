/*
 * Pause overlay polled once per frame. Through its own TASK, main tells the game whether to run
 * (NONE), that it was just stopped (STOP), that it stays stopped (EXEC) or that it should quit
 * (EXIT). Pausing opens only while permit is set, on a request flag, a pad disconnect or START.
 * Inside, START or RESUME closes the overlay, and EXIT GAME quits. Each state change takes effect
 * on the next call, and BGM is paused on entry and resumed on resume.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

using jalvator.easy;

namespace jalvator.game
{
    public enum PAUSE_RES { NONE, STOP, EXEC, EXIT };

    //------------------------------------------------------------------
    // ゲーム処理：ポーズ
    //------------------------------------------------------------------
    public class GamePause
    {
        //----------------------------------------------------------------------
        // 定数
        //----------------------------------------------------------------------
        private enum MenuID
        {
            CONT = 0,
            EXIT = 1
        };

        private const float POS_WIND_X = 640.0f;
        private const float POS_WIND_Y = 360.0f;
        private const float POS_MENU_TX = 552.0f;
        private const float POS_MENU_TY = 212.0f;
        private const float POS_MENU_MX = 472.0f;
        private const float POS_MENU_Y1 = 264.0f;
        private const float POS_MENU_Y2 = 296.0f;
        private const float POS_CSR_X = 460.0f;
        private const float POS_CSR_Y = 280.0f;

        private const float POS_RANK_X = 544.0f;
        private const float POS_RANK_Y1 = 404.0f;
        private const float POS_RANK_Y2 = 476.0f;
        
        private enum TASK
        {
            OFF, FADEIN, SELECT, FADEOUT, EXIT
        }

        //----------------------------------------------------------------------
        // メンバー変数
        //----------------------------------------------------------------------
        private bool permit;

        private TASK             task;
        private EasySpriteTextManager texts;

        private EasySprite       wnd;
        private GameCsr          csr;

        /// <summary>
        /// Item ids equal the MenuID values so that csr.update's result can be matched against
        /// them; the flag chooses the text texture.
        /// </summary>
        private TextMenu.Item[]  menu = 
        {
            new TextMenu.Item("RESUME GAME", (int)MenuID.CONT, true),
            new TextMenu.Item("EXIT GAME", (int)MenuID.EXIT, true),
        };


        private GameInfo         inf;
        private EasyPad          pad;
        private EasySound        snd;

        public GamePause(AppBaseParam p)
        {
            inf = p.ginf;
            pad = p.pad;
            snd = p.snd;

            csr = new GameCsr(p);
            texts = new EasySpriteTextManager(p.spb, p.sptex, 0.06f);

            wnd  = new EasySprite(p.spb, p.sptex, 0.07f);
            wnd.setTex(28, 0);
            wnd.pos.X = POS_WIND_X;
            wnd.pos.Y = POS_WIND_Y;
        }

        //----------------------------------------------------------------------
        // ポーズ処理の初期化
        //
        // 概要
        //    ポーズ処理の初期化を行います。
        //
        // 引数
        //   無し
        //
        // 返り値
        //   無し
        //----------------------------------------------------------------------
        public void init()
        {
            texts.init(30);
            texts.addText(POS_MENU_TX, POS_MENU_TY, "PAUSE");

            // Menu rows start at POS_MENU_Y1 and are spaced 48 apart.
            float yy = POS_MENU_Y1;
            foreach(TextMenu.Item d in menu) {
                if(d.flag == false) {
                    texts.setTexture(34);
                }
                else {
                    texts.setTexture(33);
                }
                texts.addText(POS_MENU_MX, yy, d.text); 
                yy += 48.0f;
            }

            csr.init(menu, POS_CSR_X, POS_CSR_Y);

            int l, n;

            // Non-full builds show zeros in place of the local and network high scores.
            if(AppMain.appType == SYSAPPTYPE.FULL){
                l = inf.localHiscore();
                n = inf.netHiscore();

            }
            else{
                l = 0;
                n = 0;
            }

            texts.setTexture(31);
            texts.addNum(POS_RANK_X, POS_RANK_Y1, l, 6);
            texts.addNum(POS_RANK_X, POS_RANK_Y2, n, 6);

            

            // Pausing stays off after init until setPermt(true) is called.
            permit = false;;
            task = TASK.OFF;
        }

        //----------------------------------------------------------------------
        // ポーズ許可・フラグ設定
        //----------------------------------------------------------------------
        public void setPermt(bool f)
        {
            permit = f; 
        }

        //----------------------------------------------------------------------
        // ゲーム・ポーズ処理
        //
        // 概要
        //    ポーズ・メインまで処理を行います。
        //
        // 引数
        //   f  : ポーズ要求フラグ
        //   pt : 経過時間
        //
        // 返り値
        //   ポーズ処理結果
        //----------------------------------------------------------------------
        public PAUSE_RES main(bool f, int pt)
        {
            switch(task) {
                case TASK.OFF:
                    return taskOff(f);

                case TASK.FADEIN:
                    return taskIn();

                case TASK.SELECT:
                    return taskSelect(pt);

                case TASK.FADEOUT:
                    return taskOut();

                case TASK.EXIT:
                    return taskExit();

                default:
                    return PAUSE_RES.NONE;
            }
        }

        public PAUSE_RES taskOff(bool f)
        {
            if(permit == true) {
                // A disconnected pad also opens the pause, as long as pausing is permitted.
                if(f == true || pad.checkConnect() == false || pad.checkTrigger(EASYPAD.START) == true) {

                    snd.pauseBGM(true);
                    snd.playVOICE(VOICE_NO.PAUSE_ON);

                    task = TASK.FADEIN;
                    // STOP is returned only on the opening frame; the next call goes through
                    // taskIn, returns EXEC and moves to SELECT.
                    return PAUSE_RES.STOP;
                }
            }

            return PAUSE_RES.NONE;
        }

        public PAUSE_RES taskIn()
        {
            task = TASK.SELECT;
            return PAUSE_RES.EXEC;
        }

        public PAUSE_RES taskSelect(int pt)
        {
            // START is checked before the cursor and resumes straight away.
            if(pad.checkTrigger(EASYPAD.START) == true) {
                return call_game();
            }

            // csr.update returns the chosen item's id; any other value leaves the menu open.
            switch(csr.update(pt))
            {
                case (int)MenuID.CONT:
                    return call_game();

                case (int)MenuID.EXIT:
                    return call_exit();
            }

            return PAUSE_RES.EXEC;
        }

        private PAUSE_RES call_game()
        {
            snd.playVOICE(VOICE_NO.PAUSE_OFF);
            task = TASK.FADEOUT;
            return PAUSE_RES.EXEC;
        }

        private PAUSE_RES call_exit()
        {
            snd.playVOICE(VOICE_NO.TITLE_EXIT);
            task = TASK.EXIT;
            // EXIT is returned once, and the next call resets to OFF without unpausing the BGM,
            // unlike taskOut.
            return PAUSE_RES.EXIT;
        }

        private PAUSE_RES taskOut()
        {
            // Returns NONE, so play resumes on the same frame the overlay closes.
            snd.pauseBGM(false);
            task = TASK.OFF;
            return PAUSE_RES.NONE;
        }

        private PAUSE_RES taskExit()
        {
            task = TASK.OFF;
            return PAUSE_RES.NONE;
        }

        //----------------------------------------------------------------------
        // ゲーム・ポーズ描画処理
        //
        // 概要
        //    ポーズ描画処理を行います。
        //
        // 引数
        //   無し
        //
        // 返り値
        //   無し
        //----------------------------------------------------------------------
        public void draw()
        {
            // Relies on the TASK order: the overlay draws in every state except OFF.
            if((int)task >= (int)TASK.FADEIN){
                wnd.draw();
                texts.draw();
                csr.draw();
            }
        }
    }
}
