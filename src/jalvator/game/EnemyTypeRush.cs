/*
 * Enemy that aims at the given point and flies straight, reversing its vertical speed at the top
 * and bottom edges while its body spins with time. Parameter setup lives in the virtual init,
 * which the base constructor calls. Because of that, the EV subclass's override takes effect even
 * though its own constructor body is empty.
 */
namespace jalvator.game;

using Microsoft.Xna.Framework;

// 拡張ロジック対応
using RESULT = EnemyCell.RESULT;

// 突入型
public class EnemyTypeRush : EnemyCell {
    // 突入型パラメータ
    protected const double CHECK_PR = 20.0d;	// チェイン回避距離
    protected const double CHECK_CR = 30.0d;	// チェインヒット距離
    protected const double CHECK_FR = 25.0d;	// フリック回避距離
    private const float SPEED_MOVE = 4.0f;		// 移動速度[dot/frame]
    private const float SPEED_MAX = 12.0f;		// 最大移動速度
    private const double ANGLE_MIN = 20.0d;		// 移動角度

    public EnemyTypeRush(EnemyCellParam p) : base(p, 5) {
        // パラメータ初期化
        init(p);

        // 移動設定
        setMovAim(p.px, p.py);
        modifyMov(ANGLE_MIN);

        // ロゴを描く角度
        setSProtaion();

        // パーツ初期化
        initPart();
    }

    // パラメータ初期化
    protected override void init(EnemyCellParam p) {
        // 回避初期化
        initCheck(CHECK_PR, CHECK_CR, CHECK_FR);

        // 移動スピード
        mov_s = SPEED_MOVE + p.round*0.09f + p.count*0.27f;
        if(mov_s > SPEED_MAX) {
            mov_s = SPEED_MAX;
        }
    }

    // 突入型移動
    protected override RESULT move(double px, double py) {
        // 移動座標
        double x = this.pos_x + this.mov_x;
        double y = this.pos_y + this.mov_y;

        // 上下の壁判定
        if((y < AREA_T) || (y > AREA_B)) {
            this.mov_y = -this.mov_y;
        }

        // 機体を回転させる
        this.body.rotation = (-this.time_pass & 0x03ff)*0.0061f;

        // その他の処理
        return this.moveSet(x, y, px, py);
    }
}


// 拡張ロジック突入型
public class EnemyTypeRushEV : EnemyTypeRush {
    // EV突入型パラメータ
    private const float SPEED_MOVE = 4.0f;		// 移動速度[dot/frame]
    private const float SPEED_MAX = 12.0f;		// 最大移動速度


    public EnemyTypeRushEV(EnemyCellParam p) : base(p) {
    }

    // パラメータ初期化
    protected override void init(EnemyCellParam p) {
        // 回避初期化
        initCheckEV(CHECK_PR, CHECK_CR, CHECK_FR);

        // 移動スピード
        mov_s = SPEED_MOVE + p.round*0.08f + p.count*0.20f;
        if(mov_s > SPEED_MAX) {
            mov_s = SPEED_MAX;
        }
    }
}
