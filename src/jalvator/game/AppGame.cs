/*
 * Runs the in-game scene as a state machine that exec drives once per frame. The pause overlay is
 * asked first each frame, and only when it answers NONE does the TASK switch advance play. A game
 * goes DEMO, START and PLAY, loops back to START on each cleared round, and after death goes WAIT,
 * OVER, then EXIT, FADEOUT or MARKET. The way out depends on AppMain.appType: the full build goes
 * to the ranking or the title, while other builds count game-overs toward the purchase screen. The
 * sub-objects are built once in the constructor and reinitialised by open for each new game.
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
    // ゲーム・メイン処理
    //--------------------------------------------------------------------------
    public class AppGame : AppBase
    {
        //----------------------------------------------------------------------
        // 定数
        //----------------------------------------------------------------------
        protected const float SPEED_MARKET = 2.0f;
        /// <summary>
        /// Number of game-overs in a non-full build before play is sent to the purchase screen;
        /// with 3, every third game over does so.
        /// </summary>
        protected const int BUY_OVER_MAX = 3;

        protected enum TASK
        {
            /// <summary>
            /// drawSpriteAlpha compares these values numerically, so the game-over display appears
            /// for OVER and every state after it; keep new states in order.
            /// </summary>
            DEMO = 0, START, PLAY, WAIT, OVER, CLEAR, EXIT, MARKET, FADEOUT
        };

        //----------------------------------------------------------------------
        // メンバー変数
        //----------------------------------------------------------------------
        protected TASK         task;
        /// <summary>
        /// Counter in time_pass units, used by WAIT; reset on entering PLAY and WAIT.
        /// </summary>
        protected int          time;
        /// <summary>
        /// Ranking slot from rankRegister, or -1 for none; FADEOUT uses it to choose the ranking
        /// screen or the title.
        /// </summary>
        protected int          rankin;
        /// <summary>
        /// Set when pause returns STOP and cleared only on NONE, so it stays true for the whole
        /// pause and hides messages in drawSpriteAlpha.
        /// </summary>
        protected bool         f_pause;

        /// <summary>
        /// Zeroed only here and on reaching BUY_OVER_MAX, so the count carries across games within
        /// this scene object.
        /// </summary>
        protected int          buy_cnt;
        /// <summary>
        /// Parameter passed with APP_CALL.BUY when the MARKET state switches scenes.
        /// </summary>
        protected int          buy_mode;

        protected Player       player;
        protected PlayerShot   shot;
        protected Enemy        enemy;
        protected Deadline     dline;
        protected Gameover     gover;
        protected GameClear    wclear;
        protected GamePause    pause;
        protected GameMes      mes;
        protected GameBG       bg;

        //----------------------------------------------------------------------
        // ゲーム・コンストラクタ
        //----------------------------------------------------------------------
        public AppGame(AppBaseParam param) 
            : base(param)
        {
            pause = new GamePause(param);
            gover = new Gameover(param);
            wclear = new GameClear(param);
            // Order matters: Player takes the shot object, Deadline takes the player, and initGame
            // needs both player and dline already built.
            shot = new PlayerShot(param);
            player = new Player(param, shot);
            dline = new Deadline(param, player);
            bg = new GameBG(param);
            mes = new GameMes(param);

            initGame(param);
            buy_cnt = 0;
        }

        /// <summary>
        /// Virtual so that AppInst can supply its own enemy; it is called from the constructor.
        /// </summary>
        protected virtual void initGame(AppBaseParam p)
        {
            enemy = new Enemy(p, player, dline);
        }

        //----------------------------------------------------------------------
        // ゲーム・イニシャライズ
        //----------------------------------------------------------------------
        protected override void open(int param)
        {
            // The open parameter is a GameMode value passed as an int.
            GameMode mode = (GameMode)param;
            ginf.init(mode);
            pause.init();
             
            player.init(mode);
            shot.init(mode);
            enemy.open();
            dline.init();
            gover.init();
            wclear.init();
            bg.init();
            mes.init();


            // Instruction mode does not unlock the first BGM award.
            if(mode != GameMode.INSTRACTION) {
                award.unlock(Award.ItemNo.BGM1, Award.UnlockPos.UC);
            }




            snd.playBGM(BGM_NO.GAME);

            fade.setMode(SPRITEFADE_EFFECT.WHITEIN);


            rankin = -1;
            f_pause = false;
            // Every game begins in DEMO, which is also where pausing becomes permitted.
            task = TASK.DEMO;
        }


        public override APP_RESULT exec()
        {
            // active_trig is passed as the pause request flag; every non-NONE result returns
            // before any play state runs.
            switch(pause.main(active_trig, time_real)) {
                case PAUSE_RES.STOP:
                    f_pause = true;
                    snd.playVOICE(VOICE_NO.PAUSE_ON);
                    return APP_RESULT.EXEC;

                case PAUSE_RES.EXEC:
                    // While the pause menu is up, timeStop is called each frame and nothing in
                    // play updates.
                    timeStop();
                    return APP_RESULT.EXEC;

                case PAUSE_RES.EXIT:
                    snd.stopBGM();
                    fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
                    // Pause is only permitted before the player dies, so rankin is still -1 here
                    // and FADEOUT leads to the title menu.
                    if(AppMain.appType == SYSAPPTYPE.FULL){
                        task = TASK.FADEOUT;
                    }
                    else{
                        task = TASK.MARKET;
                        buy_mode = (int)AppBuy.PARAM.GAME;
                    }
                    return APP_RESULT.EXEC;

                case PAUSE_RES.NONE:
                default:
                    f_pause = false;
                    mes.update(time_total);

                    switch(task) {
                        case TASK.DEMO:
                            exec_demo();
                            break;

                        case TASK.START:
                            exec_start();
                            break;

                        case TASK.PLAY:
                            exec_play();
                            break;

                        case TASK.CLEAR:
                            exec_clear();
                            break;

                        case TASK.WAIT:
                            exec_wait();
                            break;

                        case TASK.OVER:
                            exec_over();
                            break;

                        case TASK.EXIT:
                            exec_exit();
                            break;

                        case TASK.MARKET:
                            // Waits for the white-out to finish before switching scenes.
                            if(fade.isBusy() == false) {
                                return appChange(APP_CALL.BUY, buy_mode);
                            }
                            break;

                        case TASK.FADEOUT:
                            if(fade.isBusy() == false) {
                                // rankin below zero means no ranking entry was made, so the title
                                // menu is shown instead of the ranking screen.
                                if(rankin < 0) {
                                    return appChange(APP_CALL.TITLE, (int)AppTitle.PARAM.MENU);
                                }
                                else{
                                    return appChange(APP_CALL.RANKL, rankin);
                                }
                            }
                            break;
                    }

                    return APP_RESULT.EXEC;
            }
        }

        //--------------------------------------------------------------
        // デモ演出
        //--------------------------------------------------------------
        protected void exec_demo()
        {
            
            
            pause.setPermt(true);

            player.update(time_total);
            dline.update(time_total);
            bg.demo(time_total);

            // Once time_total reaches 3500, the demo hands over to START.
            if(time_total >= 3500) {
                task = TASK.START;
            }
        }

        //--------------------------------------------------------------
        // ゲーム開始演出
        //--------------------------------------------------------------
        protected void exec_start()
        {
            // The START message is shown only on the first round.
            if(ginf.round == 0) {
                mes.set(time_total, GameMes.MESSAGE.START);
            }

            switch(ginf.mode)
            {
                // Other modes change BGM only at round 3 and use bg.reset, while MONOSHOT and
                // STANDARD use resetEV.
                default:
                    if(ginf.round == 3) {
                        snd.playBGM(BGM_NO.GAME2);
                    }
                    bg.reset(ginf.round);
                    break;

                case GameMode.MONOSHOT:
                case GameMode.STANDARD:
                    // Rounds 0 to 2 keep the first track; each of rounds 3 to 6 switches track and
                    // unlocks the matching BGM award, and other values leave the music unchanged.
                    switch(ginf.getRound()) {
                        case 0: case 1: case 2:
                            snd.playBGM(BGM_NO.GAME);
                            break;
                        case 3:
                            snd.playBGM(BGM_NO.GAME2);
                            award.unlock(Award.ItemNo.BGM2, Award.UnlockPos.UC);
                            break;
                        case 4:
                            snd.playBGM(BGM_NO.GAME3);
                            award.unlock(Award.ItemNo.BGM3, Award.UnlockPos.UC);
                            break;
                        case 5:
                            snd.playBGM(BGM_NO.GAME4);
                            award.unlock(Award.ItemNo.BGM4, Award.UnlockPos.UC);
                            break;
                        case 6:
                            snd.playBGM(BGM_NO.GAME5);
                            award.unlock(Award.ItemNo.BGM5, Award.UnlockPos.UC);
                            break;
                    }
                    


                    bg.resetEV(ginf.round);
                    break;
            }

            enemy.reset();


            // exec_play runs straight away so the round's first frame is not spent idle.
            task = TASK.PLAY;
            time = 0;
            exec_play();
        }

        //--------------------------------------------------------------
        // 通常処理
        //--------------------------------------------------------------
        protected void exec_play()
        {
            player.update(time_total);
            // Shots are resolved against the enemy before the enemy updates, and secret sits
            // between them.
            shot.update(enemy);
            secret();
            enemy.update(time_total);
            dline.update(time_total);
            bg.update();

            // Death is checked before the clear check, so a frame where both happen counts as a
            // death.
            if(player.isLive() == false) {
                snd.stopBGM();

                // Pausing is disabled from death on; only exec_demo turns it back on.
                pause.setPermt(false);
                task = TASK.WAIT;
                time = 0;
                return;
            }

            if(enemy.isClear() == true) { 
                init_clear();
            }
        }

        /// <summary>
        /// ginf.secret is a one-shot flag: it is consumed here and shown as a message once.
        /// </summary>
        protected void secret()
        {
            if(ginf.secret == true) {
                ginf.secret = false;
                mes.set(time_total, GameMes.MESSAGE.SECRET);
            }
        }

        //--------------------------------------------------------------
        // ゲーム・クリア初期化
        //--------------------------------------------------------------
        protected virtual void init_clear()
        {
            // Clearing round 6 unlocks LASTCLR before incRound moves the round on.
            if(ginf.round == 6){
                award.unlock(Award.ItemNo.LASTCLR, Award.UnlockPos.UC);
            }

            ginf.incRound();
            // Back to START, which resets the enemies, background and music for the next round.
            task = TASK.START;
        }

        //--------------------------------------------------------------
        // ゲーム・クリア
        //--------------------------------------------------------------
        protected virtual void exec_clear()
        {
        }

        //--------------------------------------------------------------
        // ゲーム終了待機
        //--------------------------------------------------------------
        protected void exec_wait()
        {
            
            // After more than 500 accumulated time_pass the state moves to OVER; at 16 per frame
            // that is 32 frames (512).
            time += time_pass;
            timeStop();
            if(time > 500) {
                task = TASK.OVER;
            }
        }

        //--------------------------------------------------------------
        // ゲームオーバー
        //--------------------------------------------------------------
        protected void exec_over()
        {
            player.update(time_total);
            shot.update(enemy);
            enemy.update(time_total);
            dline.update(time_total);

            // shadow is true only when both the shots and the enemies report they are over.
            bool shadow = shot.isOver();
            shadow &= enemy.isOver();

            // gover.update returns true when the game-over display has finished.
            if(gover.update(time_total, shadow) == true) {
                snd.stopBGM();

                // EXIT, which waits for A, is the default; the full build skips it and fades
                // straight to the ranking when rankRegister gives a slot.
                task = TASK.EXIT;
                if(AppMain.appType == SYSAPPTYPE.FULL){
                    rankin = ginf.rankRegister();
                    if(rankin >= 0) {
                        fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
                        task = TASK.FADEOUT;
                    }
                }
                else{
                    // In non-full builds, each game over counts; the third one resets the counter
                    // and fades to the purchase screen at SPEED_MARKET.
                    buy_cnt++;
                    if(buy_cnt >= BUY_OVER_MAX){
                        
                        
                        buy_cnt = 0;
                        buy_mode = (int)AppBuy.PARAM.GAME;

                        fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);

                        fade.setSpeed(SPEED_MARKET);

                        task = TASK.MARKET;
                    }
                }
            }
        }

        //--------------------------------------------------------------
        // 終了処理
        //--------------------------------------------------------------
        protected void exec_exit()
        {
            enemy.update(time_total);
            dline.update(time_total);

            // rankin is below zero whenever EXIT is reached, so this fade leads to the title menu.
            if(pad.checkTrigger(EASYPAD.A) == true) {
                fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
                task = TASK.FADEOUT;
            }
        }

        //----------------------------------------------------------------------
        // 描画処理
        //----------------------------------------------------------------------
        public override void drawSpriteAdd()
        {
                    

            enemy.drawA();
            player.drawA();
        }

        public override void drawSpriteAlpha()
        {
            bg.drawSP();

            if(f_pause == false) {
                mes.draw();
            }

            player.draw();
            shot.draw();
            enemy.drawB();
            dline.draw();

            wclear.draw();

            // Relies on the TASK order, so the game-over display shows from OVER onward.
            if((int)task >= (int)TASK.OVER) {
                gover.draw();
            }
        }

        public override void drawOther()
        {
            // The pause overlay is drawn in its own batch, sorted back to front with
            // non-premultiplied blending.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);
            pause.draw();
            spriteBatch.End();
        }

        public override void drawBG()
        {
            bg.draw();
        }

        public override void drawBGS()
        {
            bg.drawSPB();
        }

    }

    //==========================================================================
    // ゲーム・インストラクション
    //--------------------------------------------------------------------------
    public class AppInst : AppGame
    {
        public AppInst(AppBaseParam param)
            : base(param)
        {
        }

        /// <summary>
        /// Builds the instruction scene's enemy with the same player and deadline.
        /// </summary>
        protected override void initGame(AppBaseParam p)
        {
            enemy = new Enemy(p, player, dline);
        }
    }

}
