/*
 * Boot screen that shows one background, waits for the opening fade to finish, holds until
 * time_total reaches TIME_DISP, then starts a white fade-out and, once that fade ends, hands
 * control to the START app. The task field steps through these phases in order, and each exec call
 * advances at most one phase.
 */
namespace jalvator.game;

using Microsoft.Xna.Framework;
using jalvator.easy;

public class AppBoot : AppBase {
    /// <summary>
    /// Compared with the inherited time_total during the UPDATE phase; the fade-out starts only
    /// once it is reached.
    /// </summary>
    private const int TIME_DISP = 3000;

    // タスク
    private enum TASK {
        WHITEIN,
        UPDATE,
        WHITEOUT
    }

    // 背景
    private EasySpriteBG bg;

    // 処理フェーズ
    private TASK task;


    // コンストラクタ
    public AppBoot(AppBaseParam prm) : base(prm) {
        // 背景描画初期化
        bg = new EasySpriteBG(prm.spb, prm.cont, 1);
        bg.load("sprite\\bg_boot");
        bg.setTex(0);
    }

    // オブジェクトオープン
    protected override void open(int param) {
        fade.setMode(SPRITEFADE_EFFECT.BLACKIN);
        task = TASK.WHITEIN;
    }

    // メインルーチン
    public override APP_RESULT exec() {
        switch(task) {
        case TASK.WHITEIN:
            if(!fade.isBusy()) {
                task = TASK.UPDATE;
            }
            break;

        case TASK.UPDATE:
            if(time_total >= TIME_DISP) {
                fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
                task = TASK.WHITEOUT;
            }
            break;

        case TASK.WHITEOUT:
            if(!fade.isBusy()) {
                return appChange(APP_CALL.START, 0);
            }
            break;
        }
        return APP_RESULT.EXEC;
    }

    // 背景の描画
    public override void drawBG() {
        bg.draw();
    }
}
