/*
 * Defines two timed sprites for enemy explosions: a single score digit that fades over 240 steps,
 * and a 12-frame explosion animation that also serves as a chain hit area. Both record the first
 * time passed to update, measure progress from it and return true once finished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game
{
    //============================================================
    //	１つのインスタンスにつき、数字１つ
    //============================================================
    public class EnemyExplNumS : EnemyExplNum
    {
        private const float SPEED_UP = -0.1f;

        protected bool mode;
        protected float base_y;
        protected float mov_y;

        //------------------------------------------------------------
        //	コンストラクタ
        //	＜＜引数＞＞　p	： 表示パラメータ
        //			f	： ＢＯＳＳ連結
        //------------------------------------------------------------
        public EnemyExplNumS( EnemyExplParam p, bool f ) : base( p )
        {
            mode = f;
            base_x = p.x;
            base_y = p.y;
            offs_x = p.l;       // 文字数によって左に移動する値が入っている
            // Boss mode keeps double size and stays in place; otherwise the digit rises 0.1 per
            // step and grows.
            if( f )
            {	// ＢＯＳＳ連結
                scale  = 2.0f;
                mov_y  = 0.0f;
            }
            else
            {
                mov_y = SPEED_UP;
            }
            pos.Y  = p.y;
            setTex( 32, p.num );
            // -1 marks the start time as unset; the first update stores pt there.
            time = -1;
        }

        //------------------------------------------------------------
        //	更新処理
        //	＜＜引数＞＞　pt	： Fps Box Game Time
        //	＜＜戻り値＞＞　false	： 表示中
        //			true	： 表示終了
        //------------------------------------------------------------
        public override bool update( int pt )
        {
            if( time < 0 )
            {
                time = pt;
            }
            // Steps are 16 time units in boss mode and 8 otherwise, so boss digits last twice as
            // long; by step 240 the alpha has fallen from 255 to 15.
            pt = (pt - time) / (mode ? 16 : 8);

            if( pt > 240 )
            {
                return true;
            }

            //ボス爆発時の数字
            layer = 0.28f+pt*0.00001f;		// 敵の前に表示
            setAlpha( 255 - pt );

            if( !mode )
            {
                //通常の爆発数
                scale = pt*0.002f+1.0f;
            }
            // The offset scales with the digit, keeping the number centred: offset -28 at scale
            // 1.48 becomes -41.44.
            pos.X = base_x + offs_x*scale;
            pos.Y = base_y + mov_y*pt;

            return false;
        }
    }

    //============================================================
    //	敵が爆発した時に表示される爆発アニメーションのクラス
    //============================================================
    public class EnemyExplCell : EasySprite
    {
        protected int num;
        protected int time;

        public EnemyExplCell( EnemyExplParam p, int n ) : base( p.spb, p.tex, 0.8f )
        {
            setTex( 12, 0 );
            pos.X = p.x;
            pos.Y = p.y;
            num = n+1;
            time = -1;
        }

        public bool update( int pt )
        {
            if( time < 0 )
            {
                time = pt;
            }
            // 67 time units per frame; frames 0 to 11 play, so an explosion lasts 804 units.
            pt = (pt - time)/67;

            if( pt >= 12 )
            {
                return true;
            }
            setChr( pt );

            // alpha value
            if( pt > 4 )
            {
                // From frame 5 the alpha falls from 160 to 112 at frame 11.
                setAlpha( 200-pt*8 );
            }
            layer = 0.8f+pt*0.001f;

            return false;
        }

        public int check( double x, double y, double r)
        {
            x -= pos.X;
            y -= pos.Y;
            // Squared distance is compared with r itself, so r acts as a squared radius: r = 2304
            // matches a distance of 48. A hit returns num, which is n + 1 and so at least 1 for
            // cells made by setExpl.
            if( (x*x+y*y) >= r )
            {
                return 0;
            }
            return num;
        }
    }
}
