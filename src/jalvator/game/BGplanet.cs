/*
 * Single background planet sprite. When reset gets a round number, it takes a texture and a height
 * from an 18-entry table, places the planet just past the right edge and drifts it left on each
 * update until it is fully off screen. The task field gates everything: reset does nothing while a
 * planet is moving, and draw shows nothing unless one is.
 */
namespace jalvator.game;

using Microsoft.Xna.Framework;
using jalvator.easy;

// 背景の移動する惑星
public class BGplanet : EasySprite {
    // 惑星パラメータ
    private struct Param {
        public int no;		// テクスチャ番号
        public float x, y;	// 初期座標
        public int a;		// アルファ値
        public Param(int no, float x, float y, int a) {
            this.no = no;
            this.x = x;
            this.y = y;
            this.a = a;
        }
    }
    private enum TASK {
        NONE,
        MOVE
    }

    private const float SCR_SIZE_X = 1280.0f;	// 画面サイズ
    private const float SPEED = 1.4f;			// 惑星移動速度

    // 星状態
    private TASK task;

    // 惑星データテーブル
    Param[] table = new Param[] {
        new Param(19, 256.0f, 384.0f, 180),
        new Param(20, 256.0f, 512.0f, 220),
        new Param(21, 256.0f, 392.0f, 180),
        new Param(22, 256.0f, 448.0f, 180),
        new Param(23, 256.0f, 360.0f, 200),
        new Param(24, 256.0f, 416.0f, 200),
        new Param(19, 256.0f, 160.0f, 180),
        new Param(20, 256.0f, 256.0f, 220),
        new Param(21, 256.0f, 720.0f, 180),
        new Param(22, 256.0f, 720.0f, 180),
        new Param(23, 256.0f, 64.0f,  200),
        new Param(24, 256.0f, 720.0f, 200),
        new Param(19, 256.0f, 640.0f, 180),
        new Param(20, 256.0f, 600.0f, 220),
        new Param(21, 256.0f, 96.0f,  180),
        new Param(22, 256.0f, 96.0f,  180),
        new Param(23, 256.0f, 720.0f, 200),
        new Param(24, 256.0f, 96.0f,  200)
    };


    public BGplanet(AppBaseParam p) : base(p.spb, p.sptex, 0.98f) {
    }

    // 初期化
    public void init() {
        task = TASK.NONE;
    }

    // 新規の惑星登場
    public void reset(int round) {
        // 移動中は何もしない
        if(task == TASK.MOVE) {
            return;
        }

        // 惑星が登場しない場合
        if(round == 0) {
            return;
        }

        // 新規惑星を設定
        Param prm = table[(round - 1) % table.Length];
        setTex(prm.no, 0);
        // size.X is read after setTex, so it reflects the new texture. With x at 256 the planet
        // starts at 1536 plus half its width.
        pos.X = prm.x + SCR_SIZE_X + size.X/2;
        pos.Y = prm.y;
        // Alpha is set to 255 here, whatever value the table holds.
        setAlpha(255);
        task = TASK.MOVE;
    }

    // 惑星制御
    public void update() {
        if(task == TASK.NONE) {
            return;
        }
        pos.X -= SPEED;
        // At SPEED 1.4 per call, the trip from 1536 + w/2 down to -w takes about (1536 + 1.5w) /
        // 1.4 calls for a texture w pixels wide.
        if(pos.X <= -size.X) {
            task = TASK.NONE;
        }
    }

    // 惑星描画
    public override void draw() {
        if(task != TASK.MOVE) {
            return;
        }
        base.draw();
    }
}
