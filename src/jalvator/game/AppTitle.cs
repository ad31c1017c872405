/*
 * Title screen that runs the main menu, the ranking submenus and the hand-off to the other apps.
 * open picks a starting mode from its parameter. change stores the mode and then either rebuilds
 * the shared menu, logo and text for a menu screen or starts a fade-out. exec waits out the white
 * fade-in, then passes input to the current mode's task method, and once a fade-out ends it maps
 * the mode to an appChange call. The single TextMenu is rebuilt from a different item array on
 * each screen switch, and the rank field carries the last ranking choice across visits.
 */
namespace jalvator.game;

using Microsoft.Xna.Framework;
using jalvator.easy;

public class AppTitle : AppBase {
    // メニュー座標
    private const float POS_MENU_FULL_X = 200.0f;
    private const float POS_MENU_FULL_Y = 344.0f;
    private const float POS_MENU_FULL_W = 528.0f;
    private const float POS_MENU_TR_X = 136.0f;
    private const float POS_MENU_TR_Y = POS_MENU_FULL_Y;
    private const float POS_MENU_TR_W = POS_MENU_FULL_W;
    // ランキング選択メニュー座標
    private const float POS_RANK_MENU_X = 424.0f;
    private const float POS_RANK_MENU_Y = 352.0f;
    // 著作権表示座標
    public const float POS_COPY_X = 648.0f;
    public const float POS_COPY_Y = 624.0f;
    public const string COPYRIGHT = "   @ 2011 NORTHWIND\nMUSIC @ BLUEFIELD";
    // オフラインモード座標
    private const float POS_RANKOFF_MODE_X = 360.0f;
    private const float POS_RANKOFF_MODE_Y = 320.0f;
    private const float POS_RANKOFF_MENU_X = 456.0f;
    private const float POS_RANKOFF_MENU_Y = 384.0f;
    // オンラインモード座標
    private const float POS_RANKON_MODE_X = 360.0f;
    private const float POS_RANKON_MODE_Y = 320.0f;
    private const float POS_RANKON_MENU_X = 456.0f;
    private const float POS_RANKON_MENU_Y = 384.0f;

    // モード
    private enum MODE {
        MENU,
        RANK, RANKON, RANKOFF,
        GAME, GAMES, GAMEM, LRANKA, LRANKM, LRANKS, NRANKA, NRANKM, NRANKS,
        INST, AWARD, HOWTO, CREDIT, MUSIC, UNLOCK, MARKET, BUY, EXIT
    }
    // メニューID
    private enum MenuID {
        INST,
        MONO, STAND, START, RANK,
        HELP, CREDIT, AWARD, MUSIC, UNLOCK, EXIT
    }
    // ランキングメニューID
    private enum RankID {
        ON, OFF
    }
    // オフラインランキングメニューID
    private enum RankOffID {
        /// <summary>
        /// The values double as row numbers, because rankoff_menu lists them in declaration order
        /// and rankOffTask matches the literals 0 to 2.
        /// </summary>
        MONO, STAND, ANCES
    };
    // オンラインランキングメニューID
    private enum RankOnID {
        MONO, STAND, ANCES
    };

    // タスク
    private enum TASK {
        WHITEIN,
        UPDATE,
        WHITEOUT
    }
    // パラメータ
    public enum PARAM {
        INIT,
        MENU,
        RANK,
        MARKET,
        INST = MENU,
        BUY = MARKET
    }

    // メニューリスト
    private TextMenu.Item[] menu_full = new TextMenu.Item[] {
        new TextMenu.Item("MONO SHOT GAME",		(int)MenuID.MONO, true),
        new TextMenu.Item("STANDARD GAME",		(int)MenuID.STAND, false),
        new TextMenu.Item("ANCESTOR GAME",		(int)MenuID.START, true),
        new TextMenu.Item("SCORE RANKING",		(int)MenuID.RANK, true),
        new TextMenu.Item("AWARD",				(int)MenuID.AWARD, true),
        new TextMenu.Item("MUSIC MODE",			(int)MenuID.MUSIC, true),
        new TextMenu.Item("CREDIT",				(int)MenuID.CREDIT, true),
        new TextMenu.Item("HOW TO PLAY",		(int)MenuID.HELP, true),
        new TextMenu.Item("",					(int)MenuID.INST, false), 
        new TextMenu.Item("EXIT GAME",			(int)MenuID.EXIT, true), 
    };
    /// <summary>
    /// Trial menu. menuInit puts the cursor on row 0 here whatever the last game mode was.
    /// </summary>
    private TextMenu.Item[] menu_trial = new TextMenu.Item[] {
        new TextMenu.Item("MONO SHOT GAME",		(int)MenuID.MONO, true),
        new TextMenu.Item("STANDARD GAME",		(int)MenuID.STAND, false),
        new TextMenu.Item("ANCESTOR GAME",		(int)MenuID.START, false),
        new TextMenu.Item("SCORE RANKING",		(int)MenuID.RANK, false),
        new TextMenu.Item("AWARD",				(int)MenuID.AWARD, false),
        new TextMenu.Item("UNLOCK FULL GAME",	(int)MenuID.UNLOCK, true),
        new TextMenu.Item("HOW TO PLAY",		(int)MenuID.HELP, true),
        new TextMenu.Item("CREDIT",				(int)MenuID.CREDIT, true),
        new TextMenu.Item("MUSIC MODE",			(int)MenuID.MUSIC, false), 
        new TextMenu.Item("EXIT GAME",			(int)MenuID.EXIT, true), 
    };
    private TextMenu.Item[] rank_menu = new TextMenu.Item[] {
        new TextMenu.Item("ONLINE RANKING",		(int)RankID.ON, true),
        new TextMenu.Item("LOCAL RANKING" ,		(int)RankID.OFF, true),
    };

    private TextMenu.Item[] rankoff_menu = new TextMenu.Item[] {
        new TextMenu.Item("MONO SHOT GAME",		(int)RankOffID.MONO, true),
        new TextMenu.Item("STANDARD GAME" ,		(int)RankOffID.STAND, true),
        new TextMenu.Item("ANCESTOR GAME" ,		(int)RankOffID.ANCES, true),
    };
    /// <summary>
    /// Maps the mode index from ginf.localMode() to a cursor row: index 0 selects row 2 (ANCESTOR),
    /// 1 selects row 0 (MONO) and 2 selects row 1 (STANDARD). The index must be 0 to 2, or the
    /// array lookup throws.
    /// </summary>
    private int[] rankoff_csr = new int[] {
        (int)RankOffID.ANCES,
        (int)RankOffID.MONO,
        (int)RankOffID.STAND
    };
    private TextMenu.Item[] rankon_menu = new TextMenu.Item[] {
        new TextMenu.Item("MONO SHOT GAME",		(int)RankOnID.MONO, true),
        new TextMenu.Item("STANDARD GAME" ,		(int)RankOnID.STAND, true),
        new TextMenu.Item("ANCESTOR GAME" ,		(int)RankOnID.ANCES, true),
    };
    /// <summary>
    /// The same mapping for ginf.netMode(), used by rankOnInit.
    /// </summary>
    private int[] rankon_csr = new int[] {
        (int)RankOnID.ANCES,
        (int)RankOnID.MONO,
        (int)RankOnID.STAND
    };

    // 背景
    private EasySpriteBG bg;

    // タイトルロゴ
    TitleLogo logo;

    // メニュー
    private TextMenu menu;

    // 文字列管理
    private EasySpriteTextManager texts;

    // 画面構成情報
    private TASK task;
    private MODE mode;
    /// <summary>
    /// Last ranking choice: 0 for online and 1 for local, matching the RankID values. It sets the
    /// cursor row in rankInit and decides which list open shows for PARAM.RANK. It lasts only as
    /// long as this AppTitle object.
    /// </summary>
    private int rank;


    public AppTitle(AppBaseParam prm) : base(prm) {
        // 背景描画初期化
        bg = new EasySpriteBG(prm.spb, prm.cont, 1);
        bg.load("sprite\\bg_title");
        bg.setTex(0);

        // 子オブジェクト初期化
        logo = new TitleLogo(prm);
        menu = new TextMenu(prm);
        texts = new EasySpriteTextManager(prm.spb, prm.sptex, 0.06f);

        // 構成情報初期化
        rank = 0;
    }

    // オブジェクトオープン
    protected override void open(int param) {
        // スコアボード開始
        scboard.disp(true);

        // 文字列管理初期化
        texts.init();

        // メニュー初期化
        menu.init();

        // タスク初期化
        task = TASK.WHITEIN;

        // task is set to WHITEIN before this switch because change can overwrite it. MODE.MARKET
        // sets UPDATE, so a return from the marketplace skips the fade-in below.
        switch((PARAM)param) {
        case PARAM.INIT: change(MODE.MENU); break;
        case PARAM.MENU: change(MODE.MENU); break;
        case PARAM.RANK:
            // rank 0 is RankID.ON, so the online list is shown unless the local list was chosen
            // last.
            change(rank==0 ? MODE.RANKON : MODE.RANKOFF);
            break;
        case PARAM.MARKET: change(MODE.MARKET); break;
        }

        // 初回は白フェードイン
        if(task == TASK.WHITEIN) {
            fade.setMode(SPRITEFADE_EFFECT.WHITEIN);
        }
    }

    // 権利表示
    private void drawCopyright() {
        texts.setTexture(32);
        texts.addText(POS_COPY_X, POS_COPY_Y, COPYRIGHT);
    }

    // メインメニュー描画
    private void menuInit() {
        // メニューカーソルの位置
        int csr_x = 0;

        // ロゴ初期化
        logo.init(true);

        // 文字列情報初期化
        texts.init();

        // メニュー作成
        int csr_y;
        // Full builds enable STANDARD once its award is unlocked. The flag is written into
        // menu_full itself, so it stays set for later rebuilds in this object.
        if(AppMain.appType == SYSAPPTYPE.FULL) {
            if(award.checkUnlock(Award.ItemNo.STANDARD)) {
                menu_full[1].flag = true;
            }
            menu.make(menu_full, POS_MENU_FULL_X, POS_MENU_FULL_Y, POS_MENU_FULL_W);
            // The cursor starts on the row of the last played mode; these rows match the order of
            // the first three menu_full entries. Any other mode falls back to row 0.
            switch(ginf.mode) {
            case GameMode.MONOSHOT: csr_y = 0; break;
            case GameMode.STANDARD: csr_y = 1; break;
            case GameMode.ANCESTOR: csr_y = 2; break;
            default: csr_y = 0; break;
            }
        } else {
            menu.make(menu_trial, POS_MENU_TR_X, POS_MENU_TR_Y, POS_MENU_TR_W);
            csr_y = 0;
        }
        menu.setCsr(csr_x, csr_y);

        // 権利表示
        drawCopyright();

        // タイトルのBGM
        snd.playBGM(BGM_NO.TITLE);
    }

    // メインメニュー
    private APP_RESULT menuTask() {
        // menu.update returns the ID of the chosen item; a value that matches no case leaves the
        // mode unchanged. This call passes time_real and false, while the ranking menus pass
        // time_total and true and treat -2 as cancel.
        switch(menu.update(time_real, false)) {
        case (int)MenuID.INST:
            snd.playVOICE(VOICE_NO.TITLE_INSTRUCTION);
            change(MODE.INST);
            break;

        case (int)MenuID.START:
            snd.playVOICE(VOICE_NO.TITLE_ANCESTOR);
            change(MODE.GAME);
            break;

        case (int)MenuID.MONO:
            snd.playVOICE(VOICE_NO.TITLE_MONOSHOT);
            change(MODE.GAMEM);
            break;

        case (int)MenuID.STAND:
            snd.playVOICE(VOICE_NO.TITLE_STANDARD);
            change(MODE.GAMES);
            break;

        case (int)MenuID.RANK:
            snd.playVOICE(VOICE_NO.TITLE_RANKING);
            change(MODE.RANK);
            break;

        case (int)MenuID.HELP:
            snd.playVOICE(VOICE_NO.HELP_HOWTO);
            change(MODE.HOWTO);
            break;

        case (int)MenuID.CREDIT:
            snd.playVOICE(VOICE_NO.HELP_CREDIT);
            change(MODE.CREDIT);
            break;

        case (int)MenuID.AWARD:
            snd.playVOICE(VOICE_NO.TITLE_AWARD);
            change(MODE.AWARD);
            break;

        case (int)MenuID.MUSIC:
            snd.playVOICE(VOICE_NO.TITLE_MUSIC);
            change(MODE.MUSIC);
            break;

        case (int)MenuID.UNLOCK:
            snd.playVOICE(VOICE_NO.TITLE_UNLOCK);
            change(MODE.UNLOCK);
            break;

        // EXIT plays no voice here; exitInit chooses the sound and the fade from the build type.
        case (int)MenuID.EXIT:
            change(MODE.EXIT);
            break;
        }
        return APP_RESULT.EXEC;
    }

    // ランキングメニューの描画
    private void rankInit() {
        // ロゴ初期化
        logo.init(true);

        // 文字列情報初期化
        texts.init();

        // メニュー作成
        menu.make(rank_menu, POS_RANK_MENU_X, POS_RANK_MENU_Y, 0);
        // The cursor returns to the last ranking choice, because rank equals that RankID row.
        menu.setCsr(0, rank);

        // 権利表示
        drawCopyright();
    }

    // ランキングメニューの制御
    private APP_RESULT rankTask() {
        // -2 is handled as cancel: it plays the cancel sound and goes back to the main menu.
        switch(menu.update(time_total, true)) {
        case -2:
            snd.playSE(SE_NO.CANCEL);
            change(MODE.MENU);
            break;

        case (int)RankID.ON:
            snd.playVOICE(VOICE_NO.TITLE_ONLINE);
            change(MODE.RANKON);
            // Remembering the choice lets rankInit and open(PARAM.RANK) reopen the same list
            // later. change does not read rank for RANKON or RANKOFF, so storing it after change
            // is enough.
            rank = (int)RankID.ON;
            break;

        case (int)RankID.OFF:
            snd.playVOICE(VOICE_NO.TITLE_LOCAL);
            change(MODE.RANKOFF);
            rank = (int)RankID.OFF;
            break;
        }
        return APP_RESULT.EXEC;
    }

    // オフラインランキングの描画
    private void rankOffInit() {
        // ロゴ初期化
        logo.init(true);

        // 文字列情報初期化
        texts.init();

        // メニュー作成
        menu.make(rankoff_menu, POS_RANKOFF_MENU_X, POS_RANKOFF_MENU_Y, 0);
        // Example: localMode() returning 1 gives rankoff_csr[1], which is MONO on row 0.
        menu.setCsr(0, rankoff_csr[ginf.localMode()]);

        // モード表示
        texts.setTexture(30);
        texts.addText(POS_RANKOFF_MODE_X, POS_RANKOFF_MODE_Y,
                      "-- LOCAL RANKING --");

        // 権利表示
        drawCopyright();
    }

    // オフラインランキングの制御
    private APP_RESULT rankOffTask() {
        // Cancel goes back one level, to the online/local choice rather than the main menu.
        switch(menu.update(time_total, true)) {
        case -2:
            snd.playSE(SE_NO.CANCEL);
            change(MODE.RANK);
            break;

        // The literals equal the RankOffID values, which are also the rows of rankoff_menu.
        case 0: snd.playVOICE(VOICE_NO.TITLE_MONOSHOT); change(MODE.LRANKM); break;
        case 1: snd.playVOICE(VOICE_NO.TITLE_STANDARD); change(MODE.LRANKS); break;
        case 2: snd.playVOICE(VOICE_NO.TITLE_ANCESTOR); change(MODE.LRANKA); break;
        }
        return APP_RESULT.EXEC;
    }

    // オンラインランキングの描画
    private void rankOnInit() {
        // ロゴ初期化
        logo.init(true);

        // 文字列情報初期化
        texts.init();

        // メニュー作成
        menu.make(rankon_menu, POS_RANKON_MENU_X, POS_RANKON_MENU_Y, 0);
        // Example: netMode() returning 0 gives rankon_csr[0], which puts the cursor on ANCESTOR,
        // row 2.
        menu.setCsr(0, rankon_csr[ginf.netMode()]);

        // モード表示
        texts.setTexture(32);
        texts.addText(POS_RANKON_MODE_X, POS_RANKON_MODE_Y,
                      "-- ONLINE RANKING --");

        // 権利表示
        drawCopyright();
    }

    // オンラインランキンの制御
    private APP_RESULT rankOnTask() {
        // Same cancel handling as the local list: -2 returns to the online/local choice.
        switch(menu.update(time_total, true)) {
        case -2:
            snd.playSE(SE_NO.CANCEL);
            change(MODE.RANK);
            break;

        case (int)RankOnID.MONO:
            snd.playVOICE(VOICE_NO.TITLE_MONOSHOT); change(MODE.NRANKM);
            break;

        case (int)RankOnID.STAND:
            snd.playVOICE(VOICE_NO.TITLE_STANDARD); change(MODE.NRANKS);
            break;
        case (int)RankOnID.ANCES:
            snd.playVOICE(VOICE_NO.TITLE_ANCESTOR); change(MODE.NRANKA);
            break;
        }
        return APP_RESULT.EXEC;
    }

    // メインルーチン
    public override APP_RESULT exec() {
        switch(task) {
        // 白フェードイン
        case TASK.WHITEIN:
            if(!fade.isBusy()) {
                task = TASK.UPDATE;
            }
            break;

        // 通常制御
        case TASK.UPDATE:
            // Only these modes stay in UPDATE. Every other mode was entered through change or
            // exitInit, and both of those set task to WHITEOUT.
            switch(mode) {
            case MODE.MENU:   return menuTask();
            case MODE.RANK:   return rankTask();
            case MODE.RANKON: return rankOnTask();
            case MODE.RANKOFF:return rankOffTask();
            case MODE.MARKET: return marketTask();
            }
            break;

        // 白フェードアウト
        case TASK.WHITEOUT:
            // The app switch waits until the fade-out has finished.
            if(!fade.isBusy()) {
                switch(mode) {
                case MODE.GAME:   return appChange(APP_CALL.GAME, (int)GameMode.ANCESTOR);
                case MODE.GAMEM:  return appChange(APP_CALL.GAMES, (int)GameMode.MONOSHOT);
                case MODE.GAMES:  return appChange(APP_CALL.GAMES, (int)GameMode.STANDARD);
                case MODE.INST:   return appChange(APP_CALL.INST, (int)GameMode.INSTRACTION);

                // Local ranking screens receive -1, -2 or -3 for the game type, while online ones
                // receive RankMgr constants.
                case MODE.LRANKA: return appChange(APP_CALL.RANKL, -1);
                case MODE.LRANKM: return appChange(APP_CALL.RANKL, -2);
                case MODE.LRANKS: return appChange(APP_CALL.RANKL, -3);

                case MODE.NRANKA: return appChange(APP_CALL.RANKN, RankMgr.ANCESTOR);
                case MODE.NRANKM: return appChange(APP_CALL.RANKN, RankMgr.MONOSHOT);
                case MODE.NRANKS: return appChange(APP_CALL.RANKN, RankMgr.STANDARD);

                case MODE.AWARD:  return appChange(APP_CALL.AWARD, 0);
                case MODE.HOWTO:  return appChange(APP_CALL.HOWTO, 0);
                case MODE.CREDIT: return appChange(APP_CALL.CREDIT, 0);
                case MODE.MUSIC:  return appChange(APP_CALL.MUSIC, 0);
                // UNLOCK reopens the title with PARAM.MARKET, so open enters MODE.MARKET and
                // marketTask later returns to the menu.
                case MODE.UNLOCK: return appChange(APP_CALL.TITLE, (int)PARAM.MARKET);
                // BUY is reached only through exitInit, in trial builds.
                case MODE.BUY:    return appChange(APP_CALL.BUY, (int)AppBuy.PARAM.EXIT);
                case MODE.EXIT:   return appChange(APP_CALL.EXIT, (int)AppExit.EXIT_CODE.INIT);
                }
            }
            break;
        }
        return APP_RESULT.EXEC;
    }

    // モード変更
    private void change(MODE m) {
        // mode is stored before dispatch because exitInit may overwrite it with BUY.
        mode = m;
        switch(m) {
        case MODE.MENU:		menuInit();     break;
        case MODE.RANK:		rankInit();     break;
        case MODE.RANKON:	rankOnInit();   break;
        case MODE.RANKOFF:  rankOffInit();  break;
        case MODE.UNLOCK:   marketInit();   break;
        case MODE.EXIT:     exitInit();     break;
        // MARKET runs without a fade, so marketTask decides when to go back to the menu.
        case MODE.MARKET:
            task = TASK.UPDATE;
            break;
        // Game starts, ranking lists, INST, AWARD, HOWTO, CREDIT and MUSIC all start a white
        // fade-out; exec switches app when it ends.
        default:
            fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
            task = TASK.WHITEOUT;
            break;
        }
    }

    // マーケットプレイス表示
    private void marketInit() {
        // Opens the marketplace through guide, then fades out; exec then reopens the title with
        // PARAM.MARKET.
        guide.marketplace();
        fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
        task = TASK.WHITEOUT;
    }

    // マーケットプレイス表示
    private APP_RESULT marketTask() {
        // Trial builds stay here until time_total reaches 1000. Full builds return to the menu on
        // the first call.
        if((AppMain.appType==SYSAPPTYPE.TRIAL) && (time_total < 1000)) {
            return APP_RESULT.EXEC;
        }
        // change(MENU) rebuilds the menu first. Restarting WHITEIN then makes exec ignore input
        // until the fade-in finishes.
        change(MODE.MENU);
        fade.setMode(SPRITEFADE_EFFECT.WHITEIN);
        task = TASK.WHITEIN;
        return APP_RESULT.EXEC;
    }

    // 終了処理
    private void exitInit() {
        // A trial exit goes to the BUY app with a white fade, while the full build plays the exit
        // voice and fades to black. Both set WHITEOUT so that exec performs the switch after the
        // fade.
        if(AppMain.appType == SYSAPPTYPE.TRIAL) {
            mode = MODE.BUY;
            fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
        } else {
            snd.playVOICE(VOICE_NO.TITLE_EXIT);
            fade.setMode(SPRITEFADE_EFFECT.BLACKOUT);
        }
        task = TASK.WHITEOUT;
        // The BGM stops at once, before the fade has run.
        snd.stopBGM();
    }

    // 背景描画
    public override void drawBG() {
        bg.draw();
    }

    // 文字列とアルファ値ありスプライト描画
    public override void drawSpriteAlpha() {
        menu.draw();
        texts.draw();
        logo.draw();
    }
}
