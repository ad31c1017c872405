/*
 * Enemy that aims at the given point, then moves with a flipped and tripled vertical speed and
 * bounces off the top and bottom of the area, turning its body to the new heading on each bounce.
 * The EV subclass reruns the check setup with a smaller chain-avoid distance.
 */
namespace jalvator.game;

using Microsoft.Xna.Framework;
using System;

// 拡張ロジック対応
using RESULT = EnemyCell.RESULT;

// 制約型
public class EnemyTypeReflect : EnemyCell {
    // 制約型パラメータ
    private const double CHECK_PR = 18.0d;		// チェイン回避距離
    protected const double CHECK_CR = 30.0d;	// チェインヒット距離
    protected const double CHECK_FR = 22.0d;	// フリック回避距離
    private const float SPEED_MOVE = 4.0f;		// 移動速度[dot/frame]
    private const float SPEED_MAX = 12.0f;		// 最大移動速度
    private const double ANGLE_MIN = 20.0d;		// 移動角度


    public EnemyTypeReflect(EnemyCellParam p) : base(p, 6) {
        // パラメータ初期化
        initCheck(CHECK_PR, CHECK_CR, CHECK_FR);

        // 移動スピード
        mov_s = SPEED_MOVE + p.round*0.09f + p.count*0.27f;
        if(mov_s > SPEED_MAX) {
            mov_s = SPEED_MAX;
        }

        // 移動設定
        setMovAim(p.px, p.py);
        // The aimed vertical component is multiplied by -3 before modifyMov, so the first move
        // heads the opposite vertical way at a steeper slope.
        mov_y *= -3.0d;
        modifyMov(ANGLE_MIN);


        // ロゴを描く角度
        setSProtaion();

        // パーツ初期化
        initPart();
    }

    // 制約型移動
    protected override RESULT move(double px, double py) {
        // 移動座標
        double x = this.pos_x + this.mov_x;
        // This step uses the x and y computed before any bounce; only later steps use the reversed
        // mov_y.
        double y = this.pos_y + this.mov_y;

        // 上下の壁判定
        if((y < AREA_T) || (y > AREA_B)) {
            // 上下の壁を反射
            this.mov_y = -this.mov_y;

            // 機体を回転させる
            this.body.rotation = (float)Math.Atan2(this.mov_x, -this.mov_y);
        }

        // その他の処理
        return this.moveSet(x, y, px, py);
    }
}


// 拡張ロジック制約型
public class EnemyTypeReflectEV : EnemyTypeReflect {
    // 制約型パラメータ
    private const double CHECK_PR = 17.0d;		// チェイン回避距離

    public EnemyTypeReflectEV(EnemyCellParam p) : base(p) {
        // Runs after the base constructor's initCheck and replaces its values with 17 and the
        // inherited chain-hit and flick distances.
        initCheckEV(CHECK_PR, CHECK_CR, CHECK_FR);
    }
}
